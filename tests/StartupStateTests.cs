using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartupStateTests : EngineTest
{
    class Absent : GameState { }

    [Fact]
    public void SetStateLoadsTheStatesFilesFirstThenKeepsOneStateEnabled()
    {
        Game.StartAndLoad();
        GameManager.Instance.SetState<PlayState>();
        Assert.Same(PlayState.Instance, DataManager.nextState);
        Assert.Equal("Chargement des fichiers : 1 / 1", Game.Loading.labelChargementDetail.text);
        Assert.NotNull(DataManager.GetData("vevh"));
        Assert.Same(PlayState.Instance, GameManager.Instance.currentState);
        Assert.Equal(new GameState[] { PlayState.Instance }, Object.FindObjectsOfType<GameState>().Where(s => s.enabled));
        GameManager.Instance.SetState<Absent>();
        Assert.Contains("Error: GameManager => SetState : Etat introuvable " + typeof(Absent), Host.Logs);
        Assert.Same(PlayState.Instance, GameManager.Instance.currentState);
        int ran = 0;
        DataManager.endActions.Add(() => { ran++; DataManager.NextEndAction(); });
        DataManager.endActions.Add(() => { ran++; DataManager.NextEndAction(); });
        GameManager.Instance.SetState<LuncherState>();
        Assert.Equal(2, ran);
        Assert.Same(LuncherState.Instance, GameManager.Instance.currentState);
    }

    [Fact]
    public void TheMissionButtonPlaysItsMissionAndBackLuncherReturns()
    {
        Game.StartAndLoad(MissionScript.GameMode.Challenge);
        Host.PointerClick(Game.MissionButton);
        Assert.Same(PlayState.Instance, GameManager.Instance.currentState);
        Assert.True(Host.RunUntil(() => MissionScript.Instance.MissionName == "Contrôle du véhicule"));
        Assert.Equal(MissionScript.GameMode.Challenge, MissionScript.Instance.m_ActualMode);
        new GameObject("Back").AddComponent<testbackluncher>().backluncher();
        Assert.Same(LuncherState.Instance, GameManager.Instance.currentState);
        Assert.False(PlayState.Instance.enabled);
    }

    [Fact]
    public void LauncherDrawersFollowTheAnimatorStates()
    {
        var luncher = new GameObject("Luncher").AddComponent<Luncher>();
        luncher.tiroirs = Enumerable.Range(1, 3).Select(i => new GameObject("Tiroir" + i)).ToList();
        var controller = new RuntimeAnimatorController();
        foreach (int t in new[] { 2, 0, 7 })
        {
            var b = ScriptableObject.CreateInstance<LuncherNormalStateBehavior>();
            b.tiroir = t;
            controller.states.Add(new AnimatorState { name = "S" + t, parameter = "S" + t, behaviours = { b } });
        }
        var animator = new GameObject("Animator").AddComponent<Animator>();
        animator.runtimeAnimatorController = controller;
        foreach (string state in new[] { "S2", "S7" })
        {
            animator.SetBool(state, true);
            Host.Frame();
            Assert.Equal(new[] { false, true, false }, luncher.tiroirs.Select(t => t.activeSelf));
        }
        animator.SetBool("S0", true);
        Host.Frame();
        Assert.All(luncher.tiroirs, t => Assert.False(t.activeSelf));
    }

    [Fact]
    public void PlayStateLoadsVevhCreatesThePlayerOncePerEnableAndStartsTheStoredMission()
    {
        typeof(PlayState).GetField("m_mission", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Game.StartAndLoad();
        GameManager.Instance.SetState<PlayState>();
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "VEVH"));
        Host.RunFrames(2);
        Assert.Single(Object.FindObjectsOfType<CharacterVEVH>());
        Assert.Contains("Warning: pas de mission déjà chargée", Host.Logs);
        PlayState.SetMission("vevh", MissionScript.GameMode.Apprentissage, "Mission1");
        GameManager.Instance.SetState<LuncherState>();
        GameManager.Instance.SetState<PlayState>();
        Assert.Equal(2, Object.FindObjectsOfType<CharacterVEVH>().Length);
        Assert.Equal(MissionScript.GameMode.Apprentissage, MissionScript.Instance.m_ActualMode);
        Assert.Equal("Contrôle du véhicule", MissionScript.Instance.MissionName);
    }
}

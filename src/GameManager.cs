using System;
using UnityEngine;

/// <summary>
/// Switches between the game states. A state whose data files are not all loaded yet goes through
/// PanelLoadDatas first; DataManager.Ready comes back here once they are in.
/// </summary>
[AddComponentMenu("CYRAVIK/Managers/GameManager")]
public class GameManager : MonoBehaviour
{
    private static GameManager _instance;
    public static GameManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<GameManager>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// The state set going at start.
    /// </summary>
    public GameState initialState;

    public GameState currentState { get; private set; }

    private void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
    }

    private void Start()
    {
        if (initialState != null)
        {
            SetState(initialState.GetType());
        }
    }

    public void SetState<T>() where T : GameState
    {
        SetState(typeof(T));
    }

    public void SetState(Type type)
    {
        GameState state = type == null ? null : FindObjectOfType(type) as GameState;
        if (state == null)
        {
            Debug.LogError("GameManager => SetState : Etat introuvable " + type);
            return;
        }

        if (DataManager.GetFilesToLoad(state).Count > 0)
        {
            DataManager.nextState = state;
            PanelLoadDatas.Instance.StartDownloadFiles();
            return;
        }

        // Queued scene activations run first; the switch is the action kept for the end.
        DataManager.NextEndAction(() => SwitchState(state));
    }

    private void SwitchState(GameState state)
    {
        foreach (GameState other in FindObjectsOfType<GameState>())
        {
            if (other != state)
            {
                other.enabled = false;
            }
        }
        currentState = state;
        state.enabled = true;
    }
}

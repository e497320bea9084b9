/*
 * Holds a mission's config name, game mode and file name, set in the inspector and exposed
 * read-only, and can start that mission.
 */
using UnityEngine;

public class MissionAttributeSettingObject : MonoBehaviour
{
    #region Attributs

    [SerializeField]
    private string m_MissionConfigName;

    [SerializeField]
    private MissionScript.GameMode m_MissionMode;

    [SerializeField]
    private string m_MissionFileName;
    #endregion

    public string missionConfigName { get  { return m_MissionConfigName; } }
    public MissionScript.GameMode missionMode { get { return m_MissionMode; } }
    public string missionFileName { get { return m_MissionFileName; } }
    public void AskToLunchMission()
    {
        // PlayState receives the mission before lunchState is called, so the mission is already
        // chosen when the launch starts.
        PlayState.SetMission(m_MissionConfigName, m_MissionMode, m_MissionFileName);
        LuncherState.Instance.lunchState();
    }
}

using UnityEngine;

/// <summary>
/// The launcher state, where the player picks a mission.
/// </summary>
public class LuncherState : GameState
{
    private static LuncherState _instance;
    public static LuncherState Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<LuncherState>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Set by DataManager once every file the launcher needs is loaded.
    /// </summary>
    public bool AllDataLoaded;

    public void lunchState()
    {
        GameManager.Instance.SetState<PlayState>();
    }
}

/*
 * Makes sure the "VEVH" scene is active and then, once per enable, creates the player character
 * and starts the mission stored by SetMission. OnEnable subscribes to sceneLoaded and either loads
 * the scene or calls Init straight away. m_initDone stops a second Init until OnDisable resets it.
 * m_mission is static, so a mission set before this state is enabled is still there when Init
 * runs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayState : GameState 
{
	private static PlayState _instance = null;
    public static PlayState Instance
	{
        get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<PlayState>();
			}
			
			return _instance;
		}
    }
	
	public GameObject m_AvatarObject;

	public string levelToLoad = "VEVH";

    /// <summary>
    /// Shared by all instances; the last SetMission call wins.
    /// </summary>
    private static MissionAttribute m_mission;
	
	private bool m_initDone = false ; 

	protected override void OnEnable()
    {
        SceneManager.sceneLoaded += OnLevelFinishedLoading;

		if(SceneManager.GetActiveScene().name != "VEVH")
		{
			LoadLevel("VEVH");
		}
		else 
		{
			Init();
		}		
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();

		m_initDone = false ;
        // Remove all registered callbacks
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    /// <summary>
    /// Runs for every scene load, so Init is called only when "VEVH" is the active scene.
    /// </summary>
    void OnLevelFinishedLoading (Scene scene, LoadSceneMode mode)
    {

        if (SceneManager.GetActiveScene ().name == "VEVH") 
		{
			Init();
		}

    }
	
	void Init()
	{
		if(m_initDone)
		{
			return ;
		}
		
		m_initDone = true ;
		
		Debug.Log("Initialisation de VEVH") ;
		
		CharacterManager.Instance.CreatePlayerCharacter<ThirdPersonPlayerMode>(Vector3.zero, Quaternion.identity) ;
        LunchLoadMission();
	}

    /// <summary>
    /// Stores the three StartMission arguments until the mission is launched.
    /// </summary>
    private class MissionAttribute
    {
        string ConfigName;
        MissionScript.GameMode Mode;
        string MissionFile;

        public MissionAttribute() { }

        public void SetMissionAttributes(string _conf, MissionScript.GameMode _mod, string _missionFileName)
        {
            ConfigName = _conf;
            Mode = _mod;
            MissionFile = _missionFileName;
        }

        public void StartMission()
        {
            MissionScript.Instance.StartMission(ConfigName, Mode, MissionFile);
        }
    }

    public static void SetMission(string _conf, MissionScript.GameMode _mod, string _missionFileName)
    {
        MissionAttribute att = new MissionAttribute();

        att.SetMissionAttributes(_conf, _mod, _missionFileName);

        m_mission = att;
    }

    /// <summary>
    /// Without an earlier SetMission call, only a warning is logged and no mission starts.
    /// </summary>
    public static void LunchLoadMission()
    {
        if (m_mission != null)
            m_mission.StartMission();
        else
            Debug.LogWarning("pas de mission déjà chargée");
    }

}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs a mission: its tasks, operations and activities in the chosen mode, the score and the timer.
/// </summary>
[RequireComponent(typeof(MissionSavingScript))]
public class MissionScript : MonoBehaviour
{
    private static MissionScript _instance;
    public static MissionScript Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<MissionScript>();
            }

            return _instance;
        }
    }

    public enum GameMode { Apprentissage, Mission, Challenge }

    public GameMode m_ActualMode;

    public List<VEVHTache> MissionTaches;
    public StepContent m_missionStepContent;
    public string MissionName;

    [HideInInspector]
    public VEVHTache ActualTache;
    [HideInInspector]
    public VEVHOperation ActualOperation;
    [HideInInspector]
    public VEVHActivity ActualActivity;
    [HideInInspector]
    public StepContent ActualStepContent;

    public int m_scoreMax;
    public int m_scorePlayer;

    private float m_startTime;
    private float m_endTime;
    private bool m_timerRunning;
    private VEVHActivity m_lastActivity;

    /// <summary>
    /// Loads the mission file, installs the scene configuration, shows the review strip, then runs
    /// the mission's starting step and the first task.
    /// </summary>
    public void StartMission(string config, GameMode mode, string file)
    {
        m_ActualMode = mode;
        GetComponent<MissionSavingScript>().LoadData(file);

        SceneConfigManager.RemoveAllSceneConfig();
        SceneConfigManager.InstallSceneConfig(config, string.Empty, null, 0, 0);

        ActualTache = null;
        ActualOperation = null;
        ActualStepContent = null;
        // The mission heads for its first activity; step contents that end before it starts report
        // to it.
        ActualActivity = GetAllActivities()[0];
        m_lastActivity = null;

        m_scorePlayer = 0;
        m_scoreMax = RewardManager.Instance.ScoreMax(MissionTaches);
        m_startTime = Time.time;
        m_timerRunning = true;

        UIMissionReview review = GUIManager.Instance.GetGUI<UIMissionReview>();
        review.Init();
        review.Show();

        m_missionStepContent.StartingStep(MissionTaches[0].StartTache);
    }

    /// <summary>
    /// Starts the task after the current one; after the last, the mission's ending step, then the end
    /// report.
    /// </summary>
    public void NextTache()
    {
        int index = MissionTaches.IndexOf(ActualTache);
        if (index < MissionTaches.Count - 1)
        {
            MissionTaches[index + 1].StartTache();
        }
        else
        {
            m_endTime = Time.time;
            m_timerRunning = false;
            m_missionStepContent.EndingStep(GUIManager.Instance.GetGUI<PopUpScript>().AffichEndReport);
        }
    }

    public void NewActivity(VEVHActivity activity)
    {
        ActualActivity = activity;
    }

    public void SetLastActivity(VEVHActivity activity)
    {
        m_lastActivity = activity;
    }

    /// <summary>
    /// Seconds since the mission started, frozen once it ended.
    /// </summary>
    public float GetMissionTimer()
    {
        if (m_timerRunning)
        {
            return Time.time - m_startTime;
        }
        return m_endTime - m_startTime;
    }

    /// <summary>
    /// Task, operation and activity indexes of the activity in the mission.
    /// </summary>
    public int[] GetAllActualIndex(VEVHActivity activity)
    {
        int[] indexes = new int[] { 0, 0, 0 };
        for (int t = 0; t < MissionTaches.Count; t++)
        {
            for (int o = 0; o < MissionTaches[t].m_TacheOperation.Count; o++)
            {
                int a = MissionTaches[t].m_TacheOperation[o].m_OperationActivities.IndexOf(activity);
                if (a >= 0)
                {
                    indexes = new int[] { t, o, a };
                }
            }
        }
        return indexes;
    }

    /// <summary>
    /// The activity before this one in mission order; null for the first.
    /// </summary>
    public VEVHActivity GetPreviousActivity(VEVHActivity activity)
    {
        List<VEVHActivity> activities = GetAllActivities();
        int index = activities.IndexOf(activity);
        return index > 0 ? activities[index - 1] : null;
    }

    /// <summary>
    /// In Challenge mode, activities before this one that were never started are locked as Passed.
    /// True when any was.
    /// </summary>
    public bool LockUndoActivities(VEVHActivity activity)
    {
        if (m_ActualMode != GameMode.Challenge)
        {
            return false;
        }

        bool locked = false;
        foreach (VEVHActivity previous in GetAllActivities())
        {
            if (previous == activity)
            {
                break;
            }
            if (previous.m_status == VEVHActivity.Status.NonCommencee)
            {
                previous.m_status = VEVHActivity.Status.Passed;
                previous.m_firstStatus = VEVHActivity.Status.Passed;
                locked = true;
            }
        }
        return locked;
    }

    /// <summary>
    /// Passes every unfinished activity before the operation, validates the earlier operations, then
    /// starts that operation of that task.
    /// </summary>
    public void PassControlAsk(int tache, int operation)
    {
        for (int t = 0; t <= tache; t++)
        {
            List<VEVHOperation> operations = MissionTaches[t].m_TacheOperation;
            int count = t < tache ? operations.Count : operation;
            for (int o = 0; o < count; o++)
            {
                foreach (VEVHActivity activity in operations[o].m_OperationActivities)
                {
                    if (activity.m_status != VEVHActivity.Status.Valid && activity.m_status != VEVHActivity.Status.Passed)
                    {
                        activity.m_status = VEVHActivity.Status.Passed;
                        if (activity.m_firstStatus == VEVHActivity.Status.NonCommencee)
                        {
                            activity.m_firstStatus = VEVHActivity.Status.Passed;
                        }
                    }
                }
                operations[o].ValidateOperation();
            }
        }

        ActualTache = MissionTaches[tache];
        MissionTaches[tache].m_TacheOperation[operation].StartOperation();
        GUIManager.Instance.GetGUI<UIMissionReview>().ActuUI();
    }

    private List<VEVHActivity> GetAllActivities()
    {
        List<VEVHActivity> activities = new List<VEVHActivity>();
        foreach (VEVHTache tache in MissionTaches)
        {
            foreach (VEVHOperation operation in tache.m_TacheOperation)
            {
                activities.AddRange(operation.m_OperationActivities);
            }
        }
        return activities;
    }
}

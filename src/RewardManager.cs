/*
 * Keeps the player's score in MissionScript.Instance.m_scorePlayer. Each reward method adds a
 * fixed or per-item value through AddPoints, which also refreshes the score shown by
 * UIMissionReview; the Pass variants add zero but still refresh it. ScoreMax gives the ceiling
 * that MissionScript stores at the start.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Adds the points of finished activities, operations and tasks to the player's score, and takes
/// off the error penalty.
/// </summary>
public class RewardManager : MonoBehaviour
{
    private static RewardManager _instance;
    public static RewardManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<RewardManager>();
            }

            return _instance;
        }
    }

    public int m_activityPointValue = 10;
    public int m_errorPointValue = 5;

    public void Erreur()
    {
        // The penalty lowers the score, and nothing keeps the score above zero.
        AddPoints(-m_errorPointValue);
    }

    public void EndActivity()
    {
        AddPoints(m_activityPointValue);
    }

    public void EndActivityPass()
    {
        AddPoints(0);
    }

    public void EndOperation()
    {
        // The points come from MissionScript's ActualOperation, so that operation must be set
        // before the call.
        AddPoints(MissionScript.Instance.ActualOperation.m_OperationPointValue);
    }

    public void EndOperationPass()
    {
        AddPoints(0);
    }

    public void Endtache()
    {
        AddPoints(MissionScript.Instance.ActualTache.m_TachePointValue);
    }

    /// <summary>
    /// The score of a mission done without error.
    /// </summary>
    public int ScoreMax(List<VEVHTache> taches)
    {
        int score = 0;
        foreach (VEVHTache tache in taches)
        {
            score += tache.m_TachePointValue;
            foreach (VEVHOperation operation in tache.m_TacheOperation)
            {
                // For example, a task worth 20 with two operations worth 5, each with three
                // activities, gives 20 + 2 × (5 + 3 × 10) = 90 at the default activity value.
                score += operation.m_OperationPointValue + operation.m_OperationActivities.Count * m_activityPointValue;
            }
        }
        return score;
    }

    private void AddPoints(int points)
    {
        MissionScript.Instance.m_scorePlayer += points;
        GUIManager.Instance.GetGUI<UIMissionReview>().ActuScore();
    }
}

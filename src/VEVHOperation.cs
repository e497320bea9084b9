using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// Operation class. Each Task is made of one or more operations.
/// Handle the state of the operation
/// </summary>
[Serializable]
public class VEVHOperation
{
    public string m_operationName;
    public int m_operationIndex;
    public int m_OperationPointValue;
    public Status m_status { get; set; }
    public List<VEVHActivity> m_OperationActivities;
    public StepContent m_stepContent;
    OperationUIButton _button;
    bool _lunchOp;

    /// <summary>
    /// Start the operation. Depending of the state belongs to the operation.
    /// </summary>
    public void StartOperation()
    {
        // Marked current before starting, because NextOperation and the undo button find the
        // position through ActualOperation.
        MissionScript.Instance.ActualOperation = this; //For the undo Button

        // Only Mission mode chains straight into the first activity, which requires at least one.
        // Apprentissage waits for LunchOperation.
        if (MissionScript.Instance.m_ActualMode == MissionScript.GameMode.Challenge)
        {
            m_stepContent.StartingStep(null);

        }
        else if (MissionScript.Instance.m_ActualMode == MissionScript.GameMode.Mission)
        {
            m_stepContent.StartingStep(m_OperationActivities[0].StartActivity);
        }
        else if (MissionScript.Instance.m_ActualMode == MissionScript.GameMode.Apprentissage)
        {
            _lunchOp = true; //Since we need to know the right button to active in the ui
            m_stepContent.StartingStep(null);
        }

        m_status = Status.EnCours;

        // The static event may have no subscribers.
        if (ActionCYRAVIK.newOperation != null)
        {
            ActionCYRAVIK.newOperation.Invoke();
        }
    }

    /// <summary>
    /// Start The next Activity in the list or finish the operation.
    /// </summary>
    public void NextActivity()
    {
        //the activity can be finished for 2 reason : because its has ended sucessfuly. OR because it has already been pass on and its not the first time we see it.
        if (MissionScript.Instance.ActualActivity != null)
        {
            // Scores only when the activity was Valid on its first status, so a retry after an
            // error earns nothing. In challenge mode, rewardgiven limits the reward to once.
            if (MissionScript.Instance.ActualActivity.m_status == VEVHActivity.Status.Valid && MissionScript.Instance.m_ActualMode != MissionScript.GameMode.Challenge)
            {
                if (MissionScript.Instance.ActualActivity.m_firstStatus == VEVHActivity.Status.Valid)
                {
                    RewardManager.Instance.EndActivity();
                }

                if (ActionCYRAVIK.ActivityValid != null)
                {
                    ActionCYRAVIK.ActivityValid.Invoke();
                }

            }
            else if (MissionScript.Instance.ActualActivity.m_firstStatus == VEVHActivity.Status.Valid && MissionScript.Instance.m_ActualMode == MissionScript.GameMode.Challenge && !MissionScript.Instance.ActualActivity.rewardgiven)
            {
                RewardManager.Instance.EndActivity();
                MissionScript.Instance.ActualActivity.rewardgiven = true;
            }
        }
        

            // Challenge mode ends the operation only once every activity has a first status, in
            // any order. Until then it waits.
            if (MissionScript.Instance.m_ActualMode == MissionScript.GameMode.Challenge)
        {
            bool allactivitiesPass = true;
            foreach (VEVHActivity _activ in m_OperationActivities)
            {
                if (_activ.m_firstStatus == VEVHActivity.Status.NonCommencee)
                {
                    allactivitiesPass = false;
                }
            }
            if (allactivitiesPass) EndOperation();
        }
        else
        {
            // FindIndex gives -1 when ActualActivity isn't in the list, so index+1 starts activity
            // 0. With 3 activities: index 1 starts [2], index 2 ends the operation.
            int index = m_OperationActivities.FindIndex(x => x == MissionScript.Instance.ActualActivity);

            //Active the next activity in the list.
            if (index != m_OperationActivities.Count - 1)
            {
                m_OperationActivities[index + 1].StartActivity();
            }
            else
            {
                EndOperation();
            }
        }
    }

    /// <summary>
    /// End of the operation. 
    /// Request to start the next operation.
    /// </summary>
    protected virtual void EndOperation()
    {
        // Set again so the task's NextOperation finds this operation, even if another one is
        // current in challenge mode.
        MissionScript.Instance.ActualOperation = this;

        //The operation is good if all belongs activity are good.
        bool goodOperation = true;
        // Good only if every activity's first status is Valid. An empty list counts as good.
        foreach (VEVHActivity _act in m_OperationActivities)
        {
            if (_act.m_firstStatus != VEVHActivity.Status.Valid)
            {
                goodOperation = false;
            }
        }
        if (goodOperation)
        {
            RewardManager.Instance.EndOperation();
            m_status = Status.Good;
        }
        else
        {
            m_status = Status.Failed;
        }

        // The button is refreshed only in Apprentissage mode, after setButton has been called.
        if (MissionScript.Instance.m_ActualMode == MissionScript.GameMode.Apprentissage && _button != null)
        {
            _button.CheckUI();
        }

        if (MissionScript.Instance.m_ActualMode != MissionScript.GameMode.Challenge)
        {
            m_stepContent.EndingStep(MissionScript.Instance.ActualTache.NextOperation);
        }
        else
        { 
            // Challenge mode finds the task through the first activity's indexes, which requires
            // at least one activity.
            int[] _indexes = MissionScript.Instance.GetAllActualIndex(m_OperationActivities[0]);
            VEVHTache _tacheChlg = MissionScript.Instance.MissionTaches[_indexes[0]];

            m_stepContent.EndingStep(_tacheChlg.NextOperation);
        }

        Debug.Log(m_operationName + " terminé");
    }

    /// <summary>
    /// Get the link of the sender for training mode
    /// </summary>
   public void setButton(OperationUIButton _btn)
    {
        _button = _btn;
    }

    /// <summary>
 /// OLD HACK before we separate windows from systems
 /// </summary>
    public void LunchOperation()
    {
        // Starts the first activity at most once per StartOperation in Apprentissage mode.
        if (_lunchOp)
        {
            m_OperationActivities[0].StartActivity();
            _lunchOp = false;
        }
    }

    public void ValidateOperation()
    {
        m_status = Status.Good;
        RewardManager.Instance.EndOperationPass();
    }

    public enum Status { NonCommencee, EnCours, Failed, Good }

}

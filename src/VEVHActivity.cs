using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Activity class. Each operation is made of at least on activity.
/// Handle the state on current activity
/// </summary>
[Serializable]
public class VEVHActivity
{
    public string m_activityName;
    public Status m_status;
    public ChallengeConstraint m_chlgConstraint;
    public StepContent m_stepContent;
    public Status m_firstStatus;
    bool m_rewardgiven; //check if the first reward of this activity has been handled

    bool m_Chlg_PassActCall; //check if we have enought infos to make the call message

    /// <summary>
    /// Lets VEVHOperation.NextActivity give the challenge reward only once per activity.
    /// </summary>
    public bool rewardgiven
    { 
        get { return m_rewardgiven; } 
        set { m_rewardgiven = value; } 
    }
    /// <summary>
    /// when creatinon state is non commencer
    /// </summary>
    void Awake()
    {
        m_status = Status.NonCommencee;
        m_firstStatus = Status.NonCommencee;
        m_rewardgiven = false;
    }

    /// <summary>
    /// activity start, dislay stepContent and set the new activity in the mission scrip.
    /// </summary>
    public void StartActivity()
    {

        m_stepContent.StartingStep(null);
        // Starts the step with no callback and records this activity as the current one.
        MissionScript.Instance.NewActivity(this);
    }

    /// <summary>
    /// set this activity to a new state (valid, erreur)
    /// </summary>
    /// <param name="_newStatus"></param>
    public void ActuActivityStatus(Status _newStatus)
    {
        // Other modes: Valid ends the activity and Erreur counts an error. Any other status is
        // only stored.
        m_status = _newStatus;

        bool lockReview = false; //if the constraint fcnt check a link between activity that disengaged the actions

        if (MissionScript.Instance.m_ActualMode != MissionScript.GameMode.Challenge)
        {
            // Kept before the activity ends, so the reward and the operation's check see it.
            if (m_firstStatus == Status.NonCommencee) { m_firstStatus = m_status; }
            if (_newStatus == Status.Valid)
            {
                EndActivity();
            }
            else if (_newStatus == Status.Erreur)
            {
                m_stepContent.WrongStep(null);
                RewardManager.Instance.Erreur();
            }
        }
        else
        {
            // In challenge mode this activity becomes the current one, even if it belongs to
            // another operation.
            MissionScript.Instance.ActualActivity = this; //For the undo Button

            if (_newStatus == Status.Valid)
            {
                // A failed constraint leaves m_status Valid, but it may lock undo of other
                // activities. The result is kept in lockReview.
                bool _check = CheckChallengeConstraint();

                if (!_check)
                {
                    m_status = Status.Valid;
                    _newStatus = Status.Erreur;
                    lockReview = MissionScript.Instance.LockUndoActivities(this);
                }

                // m_firstStatus is set only on the first change of status. Later retries don't
                // change it, and rewards rely on this.
                if (m_firstStatus == Status.NonCommencee) { m_firstStatus = m_status; }

                EndActivity();

            }
            else
            {
                // In challenge mode any status other than Valid is stored as Erreur and counted as
                // an error.
                bool _check = CheckChallengeConstraint();
                if (!_check)
                {
                    lockReview = MissionScript.Instance.LockUndoActivities(this);
                }

                m_status = Status.Erreur;
                _newStatus = Status.Erreur;
                RewardManager.Instance.Erreur();
                
            }
            // Called again every time, but its result is ignored, so it doesn't change lockReview.
            MissionScript.Instance.LockUndoActivities(this);
        }

        //when a mistake is made it is considered a mistake. if an activity is correct entirely it is necessery but is status must no change by before him . 
        if (m_firstStatus == Status.NonCommencee) { m_firstStatus = m_status; }

        // When undo is locked, the review isn't refreshed. The pass message is queued for
        // CallPassMessageStatus instead.
        if (!lockReview)
            GUIManager.Instance.GetGUI<UIMissionReview>().ActuUI();
        else
            m_Chlg_PassActCall = true; //call when all flash informations are initiate
    }

    /// <summary>
    /// Relaunch the next activity or a end window. 
    /// Can be overwrite by challenge activity
    /// Display a step content widge that can be overwrite
    /// </summary>
    protected virtual void EndActivity()
    {
        if (MissionScript.Instance.m_ActualMode != MissionScript.GameMode.Challenge)
        {        
            m_stepContent.EndingStep( MissionScript.Instance.ActualOperation.NextActivity );
        }
        else
        {
            // In challenge mode the next step comes from this activity's own indexes, not from
            // ActualOperation. Indexes {1,2,0} select MissionTaches[1].m_TacheOperation[2].
            int[] _indexes = MissionScript.Instance.GetAllActualIndex(this);
            VEVHOperation _operationChlg = MissionScript.Instance.MissionTaches[_indexes[0]].m_TacheOperation[_indexes[1]];
            m_stepContent.EndingStep( _operationChlg.NextActivity );
        }

        MissionScript.Instance.SetLastActivity(this);

        Debug.Log(m_activityName + " terminé");
    }

    /// <summary>
    /// check constraint for challenge mode
    /// </summary>
    bool CheckChallengeConstraint()
    {
        // Returns false for an empty constraint check. LastActivty passes only if a previous
        // activity exists and has a status other than NonCommencee.
        bool _state = false;

        switch (m_chlgConstraint)
        {
            case ChallengeConstraint.LastActivty:
                if (MissionScript.Instance.GetPreviousActivity(this) != null)
                {
                    if (MissionScript.Instance.GetPreviousActivity(this).m_status != Status.NonCommencee)
                    {
                        _state = true; 
                    }
                }
                break;
            case ChallengeConstraint.SameOperation:
                if (MissionScript.Instance.ActualOperation.m_OperationActivities.Contains(this))
                    _state = true;
                break;
            case ChallengeConstraint.SameTache:
                // Passes if any operation of the current task holds this activity.
                foreach(VEVHOperation _op in MissionScript.Instance.ActualTache.m_TacheOperation)
                {
                    if (_op.m_OperationActivities.Contains(this))
                        _state = true;
                }              
                break;
        }

        return _state;
    }

    /// <summary>
    /// called to valid an activity. Destroy it.
    /// </summary>
    public void ActivityValidate()
    {
        // Sets both statuses, so every later check sees it as valid on the first try.
        m_status = Status.Valid;
        m_firstStatus = Status.Valid;
        RewardManager.Instance.EndActivityPass();
    }

    /// <summary>
    /// Call when we have enough info to make the right call about the restart of an activity (only used for challenge)
    /// </summary>
    public void CallPassMessageStatus()
    {
        // Shows "pass_text" once each time the flag is set, then clears it.
        if (m_Chlg_PassActCall)
        {

            List<string> strl = new List<string>();
            strl.Add("pass_text");
            GUIManager.Instance.SetPopUpText(strl);
            m_Chlg_PassActCall = false;
        }
    }




    public enum Status { NonCommencee, Passed, Erreur, Valid }
    public enum ChallengeConstraint { SameTache, SameOperation, LastActivty }
}

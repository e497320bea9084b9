using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

/// <summary>
/// Tache class. Point of enter in the mission and the activity.
/// Handle the state of the task.
/// </summary>
[Serializable]
public class VEVHTache
{
    public string m_tacheName;
    public int m_tacheIndex;
    protected Status m_status;
    public int m_TachePointValue;
    public List<VEVHOperation> m_TacheOperation;
    public StepContent m_stepContent;
    VEVHOperation m_lastOperation;

    public enum Status { NonCommencee, EnCours, Failed, Good }

    /// <summary>
    /// Start the task. Start the first operation of the list
    /// </summary>
    public void StartTache()
    {
        MissionScript.Instance.ActualTache = this; //For the undo Button

        // Requires at least one operation. The first one starts once the task's step finishes.
        m_stepContent.StartingStep(m_TacheOperation[0].StartOperation);
    }

    /// <summary>
    /// Start the next operation in the list or finish this task if all operations are passed.
    /// </summary>
    public void NextOperation()
    {
        // FindIndex gives -1 if ActualOperation isn't in this task, so the first operation starts.
        // With 4 operations, index 3 ends the task.
        int index = m_TacheOperation.FindIndex(x => x == MissionScript.Instance.ActualOperation);

        //Active the next operation in the list.
        if (index != m_TacheOperation.Count-1)
        {
            m_TacheOperation[index + 1].StartOperation();
        }
        else
        {
            EndTache();
        }
        Debug.Log(MissionScript.Instance.ActualActivity);
    }
    
    /// <summary>
    /// End the current task. Start the next one.
    /// </summary>
    protected virtual void EndTache()
    {
        MissionScript.Instance.ActualTache = this; //For the undo Button

        // Apprentissage mode clears the operation buttons when a task ends.
        if(MissionScript.Instance.m_ActualMode == MissionScript.GameMode.Apprentissage)
        {
            GUIManager.Instance.GetGUI<UIOperation>().DeleteAllOperationUI();
        }
        Debug.Log(m_tacheName + " terminé");


        //The task is good if all belongs operation are good.
        bool goodOperation = true;
        // Good only if every operation is Good. An empty list counts as good.
        foreach (VEVHOperation op in m_TacheOperation)
        {
            if (op.m_status != VEVHOperation.Status.Good)
                goodOperation = false;
        }
        if (goodOperation)
        {
            m_status = Status.Good;
            RewardManager.Instance.Endtache();
        }
        else
        {
            m_status = Status.Failed;
        }

        m_stepContent.EndingStep( MissionScript.Instance.NextTache );
    }

    /// <summary>
    /// Re-organise the opertion list following their index value, ascending.
    /// </summary>
    public void ReorganiseOperationByIndex()
    {
        // Goes through the index values in ascending order. For indexes {2,0,5} the result is
        // [0,2,5], and duplicates are all kept in list order.
        List<VEVHOperation> _opList = new List<VEVHOperation>();

        foreach (int i in m_TacheOperation.Select(x => x.m_operationIndex).Distinct().OrderBy(x => x))
        {
            foreach (VEVHOperation _op in m_TacheOperation)
            {
                if (_op.m_operationIndex == i)
                {
                    _opList.Add(_op);
                }
            }
        }
        m_TacheOperation = _opList;
    }
}

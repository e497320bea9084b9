/*
 * Plays four lists of content (starting, waiting, wrong and ending) one item at a time. Each step
 * method registers this object as the mission's current step content, launches the first item of
 * its list and stores the callback. NextContent must then be called once per item: when the list
 * runs out it clears the state, runs the stored callback and reports the current activity's
 * status. An empty list runs the callback at once.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class StepContent {

    public List<Content> StartingContentList;
    public List<Content> WaitingContentList;
    public List<Content> WrongContentList;
    public List<Content> EndingContentList;

    /// <summary>
    /// None means no list is being played, and in that state NextContent only logs a warning.
    /// </summary>
    private ContentStep m_actuContentStep = ContentStep.None;

    /// <summary>
    /// Position in the active list of the item that is currently playing.
    /// </summary>
    private int m_actuContentIndex;

    /// <summary>
    /// Stored only when the list has items; NextContent runs it after the last one.
    /// </summary>
    private Action m_toDoAtEnd;

    /// <summary>
    /// Set by EndingStep whether or not its list has items.
    /// </summary>
    public bool m_isEnding = false;

    private enum  ContentStep {
        Start = 0,
        Wait,
        Wrong,
        End,
        None
    }

    public enum StepContentState {
        Empty = 0,
        Anim,
        Text
    }

    public void StartingStep(Action _toDo = null) {
        MissionScript.Instance.ActualStepContent = this;

        m_actuContentStep = ContentStep.Start;
        m_actuContentIndex = 0;

        // With an empty list nothing is stored, so a callback left from an earlier step would stay
        // in place.
        if (StartingContentList.Count > 0) {
            StartingContentList[0].LunchContent();
            m_toDoAtEnd = _toDo;
        } else {
            if (_toDo != null) {
                _toDo();
            }
        }
    }

    public void WaitingStep(Action _toDo = null) {
        MissionScript.Instance.ActualStepContent = this;

        m_actuContentStep = ContentStep.Wait;
        m_actuContentIndex = 0;

        if (WaitingContentList.Count > 0) {
            WaitingContentList[0].LunchContent();
            m_toDoAtEnd = _toDo;
        } else {
            if (_toDo != null) {
                _toDo();
            }
        }
    }

    public void WrongStep(Action _toDo = null) {
        MissionScript.Instance.ActualStepContent = this;

        m_actuContentStep = ContentStep.Wrong;
        m_actuContentIndex = 0;

        if (WrongContentList.Count > 0) {
            WrongContentList[0].LunchContent();
            m_toDoAtEnd = _toDo;
        } else {
            if (_toDo != null) {
                _toDo();
            }
        }
    }

    public void EndingStep(Action _toDo = null) {
        MissionScript.Instance.ActualStepContent = this;

        m_actuContentStep = ContentStep.End;
        m_actuContentIndex = 0;

        if (EndingContentList.Count > 0) {
            EndingContentList[0].LunchContent();
            m_toDoAtEnd = _toDo;
        } else {
            // Only the empty ending path reports the status here; a non-empty ending reports it
            // through NextContent once its last item is done.
            MissionScript.Instance.ActualActivity.CallPassMessageStatus();

            if (_toDo != null) {
                _toDo();
            }
        }

        // Set after any immediate callback, so a callback run for an empty ending list still sees
        // the earlier value.
        m_isEnding = true;
    }

    public void NextContent() {
        bool btodoend = false;

        // Advanced before the lookup: for three items, index 0 was launched at start, calls move
        // to 1 and then 2, and the call that reaches 3 ends the step.
        m_actuContentIndex++;

        switch (m_actuContentStep) {
            case ContentStep.None:
                Debug.LogWarning("attention pas de liste d econtenu en cours de lecture");
                break;
            case ContentStep.Start:
                if (m_actuContentIndex < StartingContentList.Count)
                    StartingContentList[m_actuContentIndex].LunchContent();
                else
                    btodoend = true;
                break;
            case ContentStep.Wait:
                if (m_actuContentIndex < WaitingContentList.Count)
                    WaitingContentList[m_actuContentIndex].LunchContent();
                else
                    btodoend = true;
                break;
            case ContentStep.Wrong:
                if (m_actuContentIndex < WrongContentList.Count)
                    WrongContentList[m_actuContentIndex].LunchContent();
                else
                    btodoend = true;
                break;
            case ContentStep.End:
                if (m_actuContentIndex < EndingContentList.Count)
                    EndingContentList[m_actuContentIndex].LunchContent();
                else
                    btodoend = true;
                break;
        }

        if (btodoend) {
            // The state is reset before the callback runs, so a callback may safely start another
            // step.
            MissionScript.Instance.ActualStepContent = null;
            m_actuContentStep = ContentStep.None;
            m_actuContentIndex = 0;

            // Cleared before the call, so a callback that starts a new step keeps that step's _toDo.
            Action toDoAtEnd = m_toDoAtEnd;
            m_toDoAtEnd = null;
            if (toDoAtEnd != null)
                toDoAtEnd();

            MissionScript.Instance.ActualActivity.CallPassMessageStatus();

            // The raycast blocker is hidden only while the activity's first status is not Valid.
            if (MissionScript.Instance.ActualActivity.m_firstStatus != VEVHActivity.Status.Valid) {
                GUIManager.Instance.GetGUI<StopRaycastObj>().Hide();
            }
        }
    }
}

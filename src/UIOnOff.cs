/*
 * Two-state toggle that raises OnEvent or OffEvent to match its public state. It does this on
 * enable, including in edit mode, and after each Invert or SetState. Reset forces Off and raises
 * OffEvent.
 */
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine;

[ExecuteInEditMode]
public class UIOnOff : MonoBehaviour
{
    public enum State
    {
        On,
        Off
    }

    public State state = State.Off;

    State m_state = State.Off;

    public UnityEvent OnEvent = null;

    public UnityEvent OffEvent = null;

    void OnEnable()
    {
        CallEvent();
    }

    public void Invert()
    {
        if(state == State.On)
        {
            state = State.Off;
        }
        else
        {
            state = State.On;
        }
        CallEvent();
    }

    /// <summary>
    /// Events fire even when the state does not change. For example, SetState(true) while already
    /// On raises OnEvent again.
    /// </summary>
    public void SetState(bool state)
    {
        if(state)
        {
            this.state = State.On;
        }
        else
        {
            this.state = State.Off;
        }
        CallEvent();
    }

    /// <summary>
    /// Unity also calls Reset in the editor when the component is added or reset in the Inspector.
    /// </summary>
    public void Reset()
    {
        m_state = State.Off;
        state = State.Off;
        if(OffEvent != null)
        {
            OffEvent.Invoke();
        }
    }

    void CallEvent()
    {
        switch (state)
        {
            case State.On:
				m_state = state;
				if (OnEvent != null)
				{
					OnEvent.Invoke();
				}
				break;
            case State.Off:
				m_state = state;
				if (OffEvent != null)
				{
					OffEvent.Invoke();
				}
				break;
        }
    }
}

using UnityEngine;
using UnityEngine.EventSystems;

public class StopRaycast : StateMachineBehaviour
{
    float m_timer;
    bool m_isOn;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // The overlay blocks clicks only while this animator state is active. It is shown on enter
        // and hidden on exit.
        GUIManager.Instance.GetGUI<StopRaycastObj>().Show(); //activate the stop raycast overlay
        m_timer = 0;
        m_isOn = true;
    }

    // OnStateUpdate is called on each Update frame between OnStateEnter and OnStateExit callbacks
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        m_timer += Time.deltaTime;

        // The timer and m_isOn don't affect the overlay. It stays up until OnStateExit even after
        // the state's length has passed.
        if (m_timer >= stateInfo.length) //Raycast overlay duration
        {
            if (m_isOn == true)
            {
                m_isOn = false;
            }
        }
    }

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        GUIManager.Instance.GetGUI<StopRaycastObj>().Hide(); //desactive the stop raycast overlay
        m_isOn = false;
    }
}

/*
 * Runs one animator state as a timed sequence that blocks input. On entry it shows the
 * StopRaycastObj GUI, clears the parameters, stretches playback to Duration, and can switch to a
 * named camera, set a morpher bool and hide a named object. During updates a timer adds up frame
 * time. Once the timer passes both the clip length and Duration, it reports the end to
 * ContentAnimationManager, restores the remembered camera and morpher bool, and unblocks input
 * outside Challenge mode. Exit repeats these end steps if the timer had not reached them, and
 * restores the remembered camera in every case. An empty string turns off each optional step.
 */
using UnityEngine;

public class AnimationControl : StateMachineBehaviour
{
    bool m_timer_active;
    float m_timer;
	private bool m_objIsVisible;
	public float Duration;
    public string m_cameraUse = string.Empty;
	public string m_morpherParameterName = string.Empty;
	public string m_objectToSwitchToAvatar = string.Empty;
    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        GUIManager.Instance.GetGUI<StopRaycastObj>().Show();
		m_timer_active = true;
        m_timer = 0;
        m_objIsVisible = false;
        // Every parameter is set false through SetBool, so no flag left over from earlier states
        // can start a transition.
        foreach (AnimatorControllerParameter parameter in animator.parameters)
        {
            animator.SetBool(parameter.name, false);
        }
        // A Duration of 0 keeps normal speed. Otherwise a 3 s clip with Duration 6 plays at speed
        // 0.5, so it lasts 6 s.
        if(Duration != 0)
        {
            animator.speed = (stateInfo.length / Duration);
        }
		if(m_cameraUse != string.Empty)
        {
			// The current camera is remembered first, so that the end step or OnStateExit can
			// return to it with SelectMemCamera.
			CameraManager.Instance.MemCurrentCamera();
			CameraManager.Instance.SelectCamera(m_cameraUse);
        }
		if(m_morpherParameterName != string.Empty)
		{
			animator.SetBool(m_morpherParameterName, true);
		}
		if(m_objectToSwitchToAvatar != string.Empty)
		{
			GameObject.Find(m_objectToSwitchToAvatar).SetActive(false);
		}
	}

	// OnStateUpdate is called on each Update frame between OnStateEnter and OnStateExit callbacks
	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (m_timer_active)
        {
            m_timer += Time.deltaTime;
            // Both limits must be passed. With a clip length of 2 s and a Duration of 3 s, the end
            // steps run once the timer reaches 3 s.
            if (m_timer >= stateInfo.length && m_timer >= Duration)
            {
                ContentAnimationManager.Instance.AnimationEnd();
                m_timer_active = false;
                if (ActionCYRAVIK.ActivityValid != null)
                {
                    ActionCYRAVIK.AnimationIsEnding.Invoke();
                }
				if(m_cameraUse != string.Empty)
				{
					CameraManager.Instance.SelectMemCamera();
				}
				if(m_morpherParameterName != string.Empty)
				{
					animator.SetBool(m_morpherParameterName, false);
				}
				// In Challenge mode the blocking GUI stays shown after the animation ends.
				if(MissionScript.Instance.m_ActualMode != MissionScript.GameMode.Challenge)
				{
					GUIManager.Instance.GetGUI<StopRaycastObj>().Hide();
				}
			}

            // After 1.5 s the hidden object is shown on the avatar, once per entry into the state.
            if(m_objectToSwitchToAvatar != string.Empty && m_timer > 1.5f && m_objIsVisible == false)
            {
			    GameObject.Find("mario(Clone)").GetComponent<CharacterVEVH>().Show(m_objectToSwitchToAvatar);
				m_objIsVisible = true;
            }
        }
    }

	// OnStateExit is called when a transition ends and the state machine finishes evaluating this state
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // The end steps run here only if the timer has not already run them, so AnimationEnd is
        // reported once per entry.
        if (m_timer_active)
        {
            ContentAnimationManager.Instance.AnimationEnd();
            m_timer_active = false;
			if(m_morpherParameterName != string.Empty)
			{
				animator.SetBool(m_morpherParameterName, false);
			}
			GUIManager.Instance.GetGUI<StopRaycastObj>().Hide();
        }
		// The camera is restored even when the timer already ended the sequence.
		if(m_cameraUse != string.Empty)
		{
			CameraManager.Instance.SelectMemCamera();
		}
	}
}

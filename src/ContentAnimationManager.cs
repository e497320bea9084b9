using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Starts the mission's animations on the 3D animator and the other animators, and lets the step
/// content go on once an animation it started has ended.
/// </summary>
public class ContentAnimationManager : MonoBehaviour
{
    private static ContentAnimationManager _instance;
    public static ContentAnimationManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ContentAnimationManager>();
            }

            return _instance;
        }
    }

    public Animator m_3DAnimator;
    public List<Animator> m_OtherAnimators;

    private Content m_content;

    /// <summary>
    /// Sets the starter bool on every animator; content is null when no step content waits for the
    /// end.
    /// </summary>
    public void LunchAnimation(string starter, Content content)
    {
        m_content = content;
        m_3DAnimator.SetBool(starter, true);
        foreach (Animator animator in m_OtherAnimators)
        {
            animator.SetBool(starter, true);
        }
    }

    /// <summary>
    /// Only the first end of an animation a content started moves the step content on.
    /// </summary>
    public void AnimationEnd()
    {
        if (m_content == null)
        {
            return;
        }

        m_content = null;
        if (MissionScript.Instance.ActualStepContent != null)
        {
            MissionScript.Instance.ActualStepContent.NextContent();
        }
    }
}

/*
 * Fills one activity row of the end report with the activity's name and a status icon chosen from
 * its first status. Any status not listed keeps the image's current sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class RFActivity : MonoBehaviour {
	public Text m_activityNameText;

	public Image m_activityStatusImg;

	public Sprite m_unstartStatus;
	public Sprite m_validStatus;
	public Sprite m_errorStatus;
	public Sprite m_passedStatus;

	public void InitUI(VEVHActivity _act) {
		m_activityNameText.text = _act.m_activityName;

		switch (_act.m_firstStatus) {
			case VEVHActivity.Status.NonCommencee:
				m_activityStatusImg.sprite = m_unstartStatus;
				break;
			case VEVHActivity.Status.Valid:
				m_activityStatusImg.sprite = m_validStatus;
				break;
			case VEVHActivity.Status.Erreur:
				m_activityStatusImg.sprite = m_errorStatus;
				break;
			case VEVHActivity.Status.Passed:
				m_activityStatusImg.sprite = m_passedStatus;
				break;
		}
	}
}

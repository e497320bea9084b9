/*
 * Builds a three-level report of the mission's tasks, their operations and their activities each
 * time this object is enabled, and destroys it when disabled. Each activity row shows its first
 * status. An operation is coloured valid only if every one of its activities first had Valid
 * status, and a task is coloured valid only if every one of its operations is valid. The scroll
 * view height then grows with the activity count, up to a cap based on the screen height.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUpEndReport : MonoBehaviour {

	public GameObject m_TacheContent;
	public GameObject m_tachePrefab;
	public GameObject m_operationPrefab;
	public GameObject m_activityPrefab;
	public LayoutElement m_scrollView;
	public Text m_reportTitle;
	public Color m_validColor;
	public Color m_UnvalidColor;

	void InitReport(){
		int activityNb = 0;
		foreach (var tache in MissionScript.Instance.MissionTaches) {
			var UItache = GameObject.Instantiate(m_tachePrefab);
			UItache.transform.SetParent(m_TacheContent.transform);
			UItache.GetComponent<RFTache>().SetTacheName(tache);
			bool tacheValid = true;
			foreach (var operation in tache.m_TacheOperation) {
				var UIoperation = GameObject.Instantiate(m_operationPrefab);
				UIoperation.transform.SetParent(UItache.GetComponent<RFTache>().GetOperationContent().transform);
				UIoperation.GetComponent<RFOperation>().SetOperationName(operation);
				bool operationValid = true;
				foreach (var activity in operation.m_OperationActivities) {
					var UIactivity = GameObject.Instantiate(m_activityPrefab);
					UIactivity.transform.SetParent(UIoperation.GetComponent<RFOperation>().GetActivityContent().transform);
					UIactivity.GetComponent<RFActivity>().InitUI(activity);
					// Only m_firstStatus counts, so a later status change does not turn the row
					// valid. An operation or task with no children stays valid.
					if (activity.m_firstStatus != VEVHActivity.Status.Valid) {
						operationValid = false;
					}
					activityNb++;
				}
				if (operationValid) {
					UIoperation.GetComponent<RFOperation>().SetColor(m_validColor);
				} else {
					UIoperation.GetComponent<RFOperation>().SetColor(m_UnvalidColor);
					tacheValid = false;
				}
			}
			if (tacheValid) {
				UItache.GetComponent<RFTache>().SetColor(m_validColor);
			} else {
				UItache.GetComponent<RFTache>().SetColor(m_UnvalidColor);
			}
		}
		ScrollViewHeighCalcul(activityNb);
	}

	void OnDisable(){
		// Destroy is deferred to the end of the frame, so the loop still reaches every child and
		// the next OnEnable starts from an empty container.
		foreach (Transform child in m_TacheContent.transform) {
				GameObject.Destroy(child.gameObject);
		}
	}

	void OnEnable(){
		InitReport();
	}

	void ScrollViewHeighCalcul(int _activityNb){
		// Each activity adds 50 units, plus 10, capped at Screen.height - 300. For example, 4
		// activities give 210, and 20 activities give 1010, which a 900-pixel screen cuts to 600.
		float tempHeigh = 50 * _activityNb + 10;
		if (tempHeigh < Screen.height-300) {
			m_scrollView.preferredHeight = tempHeigh;
		}else{
			m_scrollView.preferredHeight = Screen.height-300;
		}
		
	}





}

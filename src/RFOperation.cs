/*
 * Operation row of the end report: it holds the operation's name and background colour, and
 * exposes the container that receives its activity rows.
 */
using UnityEngine;
using UnityEngine.UI;

public class RFOperation : MonoBehaviour {
	public Image m_operationBackGround;
	public Text m_operationNameText;

	public GameObject m_activityContent;

	public void SetOperationName(VEVHOperation _op){
		m_operationNameText.text = _op.m_operationName;
	}

	public void SetColor (Color _color){
		m_operationBackGround.color = _color;
	}

	public GameObject GetActivityContent(){
		return m_activityContent;
	}
}

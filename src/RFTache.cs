/*
 * Task row of the end report: it holds the task name and background colour, and exposes the
 * container for its operation rows.
 */
using UnityEngine;
using UnityEngine.UI;

public class RFTache : MonoBehaviour {

	public Image m_tacheBackGround;
	public Text m_TacheNameText;

	public GameObject m_operationContent;

	public void SetTacheName (VEVHTache _tch){
		m_TacheNameText.text = _tch.m_tacheName ;
	}

	public void SetColor (Color _color){
		m_tacheBackGround.color = _color;
	}

	public GameObject GetOperationContent(){
		return m_operationContent;
	}
}

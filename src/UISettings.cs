/*
 * Hides a settings menu that opens only after all four areas are clicked, in any order. If they
 * are not all clicked within timeToWait seconds of Awake, the whole object deactivates.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

public class UISettings : MonoBehaviour {

	public RectTransform	panelMenu;
	public float			timeToWait=10;
	/// <summary>
	/// Holds one flag per area, with indexes 0 to 3 matching OnClickArea1 to OnClickArea4.
	/// </summary>
	private bool[]			m_allAreaStates= new bool[4];

	private Coroutine		m_waitDisable;


	private void Awake()
	{
		m_waitDisable=StartCoroutine(WaitDisable());
	}
	
	public void OnClickArea1()
	{
		m_allAreaStates[0]=true;
		Check();
	}
	
	public void OnClickArea2()
	{
		m_allAreaStates[1]=true;
		Check();
	}
	
	public void OnClickArea3()
	{
		m_allAreaStates[2]=true;
		Check();
	}
	
	public void OnClickArea4()
	{
		m_allAreaStates[3]=true;
		Check();
	}

	public void Close()
	{
		// Clears every flag, so reopening the menu needs all four clicks again.
		for (int i = 0; i < m_allAreaStates.Length; i++) 
		{
			m_allAreaStates[i]=false;
		}
		panelMenu.gameObject.SetActive(false);
	}

	private void Check()
	{
		List<bool> l_allAreaStates= new List<bool>(m_allAreaStates);
		if(l_allAreaStates.TrueForAll(state=>state==true))
		{
			ShowMenu();
		}
	}

	private void ShowMenu()
	{
		// Stopping the timer keeps the object active while the menu is open.
		StopCoroutine(m_waitDisable);
		panelMenu.gameObject.SetActive(true);
	}

	private IEnumerator WaitDisable()
	{
		yield return new WaitForSeconds(timeToWait);
		gameObject.SetActive(false);

	}
}

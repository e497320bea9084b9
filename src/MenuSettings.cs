/*
 * Lets the user pick the application type through a list of toggles and applies the choice on
 * validation. The toggles mirror SettingsManager.Instance.applicationType when the menu wakes and
 * whenever that value changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class MenuSettings : MonoBehaviour {
	
	[Serializable]
	public class ApplicationToggle
	{
		public SettingsManager.ApplicationType applicationType;
		public Toggle toggle;
	}


	public List<ApplicationToggle>		allToggles;

	// Use this for initialization
	private void Awake ()
	{
		m_currentApplicationType = SettingsManager.Instance.applicationType;
		
		UpdateToggleGroup();
		
		// The menu starts hidden once its toggles are in sync.
		gameObject.SetActive(false);
		
	}

	// Update is called once per frame
	private void Update ()
	{
		if(m_currentApplicationType!=SettingsManager.Instance.applicationType)
		{
			m_currentApplicationType = SettingsManager.Instance.applicationType;
			UpdateToggleGroup();
		}
	}

	public void ChangeApplicationType(bool state)
	{
		// Toggle events also fire when a toggle turns off. Those are ignored so only the toggle
		// that is now on sets the pending type.
		if (!state) return;
		
		ApplicationToggle toggle = allToggles.Find(appToggle=>appToggle.toggle.isOn);
		
		if(toggle!=null)
		{
			m_tempApplicationType=toggle.applicationType;
			
		}
	}

	public void Validate()
	{
		m_currentApplicationType=m_tempApplicationType;
		SettingsManager.Instance.applicationType = m_currentApplicationType;
		// The new type is stored, and then the application quits.
		Application.Quit();
	}

	private void UpdateToggleGroup()
	{
        allToggles.ForEach(appToggle =>
        {
            appToggle.toggle.isOn = false;
        });
		ApplicationToggle toggle = allToggles.Find(appToggle=>appToggle.applicationType==m_currentApplicationType);
		toggle.toggle.isOn=true;
	}

	private SettingsManager.ApplicationType m_currentApplicationType;
	private SettingsManager.ApplicationType m_tempApplicationType;
}

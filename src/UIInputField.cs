/*
 * Window around an input field: confirming passes the field text to validEvent, and Cancel runs
 * cancelEvent. Show and Hide turn the GameObject on or off.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIInputField : UIWindow
{
	[System.Serializable]
	public class ValidEvent : UnityEvent<string> { }

	public ValidEvent validEvent;
	public System.Action cancelEvent;

	void Awake()
	{
		// The default windowState is Open, so this Hide runs and deactivates the object.
		Hide();
	}

	public void ValidInputField(InputField inputField)
	{
		if (validEvent != null)
			validEvent.Invoke(inputField.text);
	}

	public override void Show()
	{
		if (windowState != WindowState.Open)
		{
			gameObject.SetActive(true);
			base.Show();
		}
	}

	public override void Hide()
	{
		if (windowState != WindowState.Close)
		{
			gameObject.SetActive(false);
			base.Hide();
		}
	}

	public void Cancel()
	{
		if (cancelEvent != null)
			cancelEvent.Invoke();
	}


}

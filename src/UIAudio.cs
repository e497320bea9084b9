/*
 * Voice panel window that registers with GUIManager and starts hidden. Push-to-talk is passed on
 * as a virtual button to CrossPlatformInputManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAudio : UIWindow
{
	public RectTransform microButton;
	public string pushToTalkKey = "PushToTalk";
	RectTransform panelTransform;

	void Awake()
	{
		panelTransform = GetComponent<RectTransform>();
		GUIManager.Instance.AddWindow(this);
		// windowState defaults to Open, so this first Hide really closes the panel.
		Hide();
	}

	public override void Hide()
	{
		if (windowState != WindowState.Close)
		{
			panelTransform.gameObject.SetActive(false);
			base.Hide();
		}

	}

	public override void Show()
    {
		if(windowState != WindowState.Open)
        {
			// Showing the panel hides the micro button; ShowButtonMicro brings it back.
			microButton.gameObject.SetActive(false);
			panelTransform.gameObject.SetActive(true);
			base.Show();
		}
	}

	public void ShowButtonMicro()
	{
		microButton.gameObject.SetActive(true);
	}

	/// <summary>
	/// True presses the button named pushToTalkKey, and false releases it.
	/// </summary>
	public void TransmitVoice(bool state)
	{
		if (state)
			CrossPlatformInputManager.SetButtonDown(pushToTalkKey);
		else
			CrossPlatformInputManager.SetButtonUp(pushToTalkKey);
	}
}

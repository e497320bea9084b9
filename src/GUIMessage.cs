/*
 * Message box with one button, registered with GUIManager. One Init overload picks the button
 * label from TypeInformation, either "OK" or the localized cancel text. The other overload takes
 * the label directly. Both store the action the button runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class GUIMessage : UIWindow
{
    public enum TypeInformation
    {
        OK,
        WAIT,
    }

    public Text m_message;

    public Text m_buttonText;

    public Button m_button;

    public Action buttonEvent = null;

    void Awake()
    {
        GUIManager.Instance.AddWindow(this);
        // The listener reads buttonEvent at click time, so a later Init changes what the existing
        // button does, and a null action makes the click do nothing.
        m_button.onClick.AddListener(() =>
        {
            if (buttonEvent != null)
            {
                buttonEvent();
            }
        });
        Hide();
    }

    public void Init(string message, TypeInformation typeInformation, Action buttonEvent)
    {
        m_message.text = message;
        this.buttonEvent = buttonEvent;
        if(typeInformation == TypeInformation.OK)
        {
            m_buttonText.text = "OK";
        }
        else if(typeInformation == TypeInformation.WAIT)
        {
			m_buttonText.text = TextManager.GetText("cancel", string.Empty);
        }
    }

    public void Init(string message, string buttonText, Action buttonEvent)
    {
        m_message.text = message;
        this.buttonEvent = buttonEvent;
        m_buttonText.text = buttonText;
    }

	public override void Show()
	{
		if(windowState != WindowState.Open)
        {
            gameObject.SetActive(true);
            base.Show();
        }
    }

    public override void Hide()
    {
		if (windowState != UIWindow.WindowState.Close)
        {
            gameObject.SetActive(false);
            base.Hide();
        }
    }
}

/*
 * Download progress window registered with GUIManager. It shows a message and a percentage, draws
 * a bar by scaling a sprite horizontally, and has a cancel button that calls cancelEvent when one
 * is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class GUILoading : UIWindow
{
    public Text m_message;

    public Text m_value;

    public RectTransform m_downloadSprite;

	public Button m_cancelButton;

	public Action cancelEvent = null;

    void Awake()
    {
        GUIManager.Instance.AddWindow(this);
        m_cancelButton.onClick.AddListener(() =>
        {
			if(cancelEvent != null)
			{
				cancelEvent();
			}
        });
        Hide();
	}

	public void Init(string message)
	{
		m_message.text = message;
		m_value.text = "0%";
		// Init only resets the content to zero width. Show is what opens the window.
		m_downloadSprite.localScale = new Vector3(0f, 1f, 1f);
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

    public void SetValue(float value)
    {
        m_value.text = string.Format("{0:0.0}", value * 100) + "%";
        // value runs from 0 to 1. For example, 0.5 gives "50.0%" and a sprite at half width.
        m_downloadSprite.localScale = new Vector3(value, 1, 1);
    }
}

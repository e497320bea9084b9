/*
 * Information popup with one button, registered with GUIManager. Init sets the message, the button
 * action and an optional auto-close delay, and stops any pending close. Show opens the window and,
 * for a non-zero delay, starts a coroutine that hides it after that many seconds. Pressing the
 * button cancels the pending close before it calls the action, and Hide cancels it too.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class GUIInformation : UIWindow
{
    public Text m_message;

    public Button m_button;

    Coroutine m_close = null;

    float m_closeTime;

    public Action buttonEvent;

    void Awake()
    {
        GUIManager.Instance.AddWindow(this);
        m_button.onClick.AddListener(() =>
        {
            if (m_close != null)
            {
                StopCoroutine(m_close);
                m_close = null;
            }
            if (buttonEvent != null)
            {
                buttonEvent();
            }
        });
        Hide();
    }

    public void Init(string message, Action buttonEvent, float closeTime = 0.0f)
    {
        m_message.text = message;
        this.buttonEvent = buttonEvent;
        if (m_close != null)
        {
            StopCoroutine(m_close);
            m_close = null;
        }
        m_closeTime = closeTime;
    }

    public override void Show()
    {
        if (windowState != WindowState.Open)
        {
            gameObject.SetActive(true);
            base.Show();
        }
        // A delay of 0 keeps the window open until Hide or another caller closes it.
        if (m_closeTime != 0.0f)
        {
            m_close = StartCoroutine(Close(m_closeTime));
        }
    }

    public override void Hide()
    {
        if (windowState != UIWindow.WindowState.Close)
        {
            if (m_close != null)
            {
                StopCoroutine(m_close);
                m_close = null;
            }
            gameObject.SetActive(false);
            base.Hide();
        }
    }

    IEnumerator Close(float time)
    {
        yield return new WaitForSeconds(time);
        Hide();
    }
}

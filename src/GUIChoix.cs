/*
 * Yes/No dialog registered with GUIManager. Show sets the message and stores a callback, and the
 * Yes and No handlers hide the window before they pass the chosen answer to that callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class GUIChoix : UIWindow
{
    public enum Choix
    {
        Yes,
        No
    }

    public Text text;

    Action<Choix> m_choixCallback;

    void Awake()
    {
        GUIManager.Instance.AddWindow(this);
        Hide();
    }

    public void Show(string message, Action<Choix> choixCallback)
    {
        text.text = message;
        // Replaced on every Show, even while the window is open, so only the latest caller gets
        // the answer.
        m_choixCallback = choixCallback;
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

    public void Yes()
    {
        Hide();
        m_choixCallback(Choix.Yes);
    }

    public void No()
    {
        Hide();
        m_choixCallback(Choix.No);
    }
}

/*
 * Menu button that stores an action and a localized label. Init shows and arms it. Onclick hides
 * the object menu before running the action. Reset clears and hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjectMenuButton : MonoBehaviour
{
	private System.Action m_action;
	private Text m_nameText;

	void Awake()
	{
	}
	
	public void Init(System.Action _ac, string text)
	{
		this.gameObject.SetActive(true);
		m_action = _ac;

		// An empty text leaves the label as it is.
		if (text != string.Empty)
		{
			if (m_nameText != null)
			{
				m_nameText.text = TextManager.GetText(text);
			}
			else
			{
				// The Text component is looked up on the first non-empty label and then cached.
				m_nameText = GetComponent<Text>();
				m_nameText.text = TextManager.GetText(text);
			}
		}
	}
	
	public void Onclick()
	{
		// The action is copied first because hiding the manager resets every button, which sets
		// m_action to null.
		System.Action tempAction = m_action;
		GUIManager.Instance.GetGUI<ObjectMenuManager>().Hide();
		if (tempAction != null)
			tempAction();
	}
	
	public void Reset()
	{
		m_action = null;
		if (m_nameText != null)
		{
			m_nameText.text = string.Empty;
		}
		this.gameObject.SetActive(false);
	}
}

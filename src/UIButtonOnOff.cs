/*
 * Two-state button whose image shows the On or Off sprite. isOn and Invert change only the flag.
 * Update swaps the sprite on the next frame whenever it no longer matches the flag.
 */
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(Button))]
public class UIButtonOnOff : MonoBehaviour {
    public Sprite On;
    public Sprite Off;

    bool m_isOn;
    Button m_button;

    public bool interactable
    {
        get { return m_button.interactable; }
        set { m_button.interactable = value; }
    }

    public bool isOn
    {
        get { return m_isOn; }
        set
        {
			// Gets the Button here in case the setter runs before Awake has.
			if(m_button == null)
			{
				m_button = GetComponent<Button>();
			}
            m_isOn = value;
		}
    }

    public void Invert()
    {
        m_isOn = !m_isOn;
    }

    void Awake()
    {
        m_button = GetComponent<Button>();
    }

    void Update()
    {
        // The sprite is assigned only when it differs, so a matching image is left alone each
        // frame.
        if(m_isOn && m_button.image.sprite != On)
        {
            m_button.image.sprite = On;
        }
        else if (!m_isOn && m_button.image.sprite !=  Off)
        {
            m_button.image.sprite = Off;
        }
    }
}

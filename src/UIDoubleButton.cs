/*
 * A Button that delays click handling. It counts clicks until 0.2 s pass with no new one, then
 * invokes onClick for a single click or onDoubleClick for two or more.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class UIDoubleButton : UnityEngine.UI.Button
{

	private float    m_currentTime;
	private int      m_pointerClickCount;
    private float m_checkTime = 0.2f;
    [FormerlySerializedAs("onDoubleClick"), SerializeField]
    private ButtonClickedEvent m_OnDoubleClick = new ButtonClickedEvent();

    public UnityEngine.UI.Button.ButtonClickedEvent onDoubleClick
    {
        get { return this.m_OnDoubleClick;  }
        set { this.m_OnDoubleClick = value; }
    }

    protected void Update()
	{
		// When the button is inactive or not interactable, the timer is reset while the click
		// count is kept.
		if (!IsActive() || !IsInteractable())
		{
			m_currentTime = 0;
			return;
		}

		if (m_currentTime < m_checkTime)
			m_currentTime += UnityEngine.Time.deltaTime;
		else
		{
			m_currentTime = 0;

			if (m_pointerClickCount == 1)
				onClick.Invoke();
			else if (m_pointerClickCount > 1)
				onDoubleClick.Invoke();

			m_pointerClickCount = 0;
		}
	}

	public override void OnPointerClick(PointerEventData eventData)
	{
		// Each click restarts the window. Example: clicks at 0 s and 0.1 s fire onDoubleClick
		// once, about 0.3 s after the first click.
		m_currentTime = 0;
		m_pointerClickCount++;
	}
}

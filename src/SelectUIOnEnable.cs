/*
 * Selects this object in the EventSystem on the first Update after each enable, and raises
 * selectEvent whenever the object is selected.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Selectable))]
public class SelectUIOnEnable : MonoBehaviour, ISelectHandler {

    bool m_init = false;

    public UnityEngine.Events.UnityEvent selectEvent; 

    void OnEnable()
    {
        // Clearing the flag makes the selection happen once for each time the object is enabled.
        m_init = false;
	}
	
	void Update ()
    {
        if (!m_init)
        {
            m_init = true;
            // Selecting sends OnSelect to the object's handlers; an object already selected gets
            // them here instead.
            bool selected = EventSystem.current.currentSelectedGameObject == this.gameObject;
            EventSystem.current.SetSelectedGameObject(this.gameObject, null);
            if (selected)
            {
                Selectable select = GetComponent<Selectable>();
                select.OnSelect(new PointerEventData(EventSystem.current));
                OnSelect(new PointerEventData(EventSystem.current));
            }
        }
	}

    /// <summary>
    /// The EventSystem calls this on selection, and Update calls it directly when the object was
    /// already selected.
    /// </summary>
    public void OnSelect(BaseEventData eventData)
    {
        if (selectEvent != null) selectEvent.Invoke();
    }
}

/*
 * Enlarges this UI object while the pointer is over it and puts it back when the pointer leaves.
 * It does this by adding PointerEnter and PointerExit entries to the object's EventTrigger in
 * Start.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIScaleOnHover : MonoBehaviour {
    public float OnHoverScale = 1.1f;
    Vector3 m_scale;

	// Use this for initialization
	void Start () {
        // The scale is read once here, so leaving always restores this size. With a (1,1,1) scale
        // and the 1.1 default, hovering gives (1.1,1.1,1.1).
        m_scale = transform.localScale;
        EventTrigger eventTrigger = GetComponent<EventTrigger>();
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerEnter;
        // Requires an EventTrigger on this object.
        entry.callback.AddListener((data) => { transform.localScale = m_scale * OnHoverScale; });
        eventTrigger.triggers.Add(entry);
        EventTrigger.Entry exit = new EventTrigger.Entry();
        exit.eventID = EventTriggerType.PointerExit;
        exit.callback.AddListener((data) => { transform.localScale = m_scale; });
        eventTrigger.triggers.Add(exit);
    }
}

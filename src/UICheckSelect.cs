/*
 * Each frame, if the selection has become a Selectable that is not interactable, moves the
 * selection back to the object that was selected on the previous frame. A null selection leaves
 * the remembered object unchanged.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UICheckSelect : MonoBehaviour {

    GameObject m_lastSelectedGameObject = null;

	void Update ()
    {
        if(EventSystem.current.currentSelectedGameObject != null)
        {
            Selectable current = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>();
            if(current != null && !current.interactable && m_lastSelectedGameObject != null)
            {
                EventSystem.current.SetSelectedGameObject(m_lastSelectedGameObject);
            }
            m_lastSelectedGameObject = EventSystem.current.currentSelectedGameObject;
        }
	}
}

/*
 * While this component is enabled, the target object loses its collider, moves to the Default
 * layer and has any Highlighter turned off. Disabling the component undoes these steps and puts
 * the object on layer 17.
 */
using UnityEngine;
using HighlightingSystem;

public class UnclickableObjectOnEnable : MonoBehaviour
{
    public GameObject m_Object;

    private Vector3 m_pos;

    private void OnEnable()
    {
        m_Object.GetComponent<Collider>().enabled = false;
        m_Object.layer = LayerMask.NameToLayer("Default");
        // The Highlighter is optional; an object without one only gets the collider and layer
        // changes.
        if(m_Object.GetComponent<Highlighter>() != null)
        {
            m_Object.GetComponent<Highlighter>().enabled = false;
        }
    }
    private void OnDisable()
    {
        if (m_Object.GetComponent<Collider>() != null)
            m_Object.GetComponent<Collider>().enabled = true;
        m_Object.layer = 17;
        if (m_Object.GetComponent<Highlighter>() != null)
        {
            m_Object.GetComponent<Highlighter>().enabled = true;
        }
    }
}

/*
 * Moves UI focus between selectables, like a tab order, when any configured key is pressed. Focus
 * moves down by default and up while Shift is held. Past either end it wraps to the far end of the
 * chain. If the new target is an InputField, it is sent a click so that its caret appears.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class KeyBehaviour : MonoBehaviour
{
    public List<KeyCode> keyCodes;

    /// <summary>
    /// True if at least one listed key went down this frame. The loop stops at the first match, and
    /// an empty list gives false.
    /// </summary>
    private bool AnyKeyDown
    {
        get
        {
            bool ret = false;
            foreach (KeyCode key in keyCodes)
            {
                ret = Input.GetKeyDown(key);
                if (ret) break;
            }
            return ret;
        }
    }

    EventSystem system = null;

    void Start()
    {
        system = EventSystem.current;
    }

    void Update()
    {
        if (system.currentSelectedGameObject == null || !AnyKeyDown) return;

        Selectable current = system.currentSelectedGameObject.GetComponent<Selectable>();

        if (current == null) return;

        bool faitLeDessus = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);

        Selectable next = faitLeDessus ? current.FindSelectableOnUp() : current.FindSelectableOnDown();

        //Si pas de selectable, on remonte jusqu'au dernier
        if (next == null)
        {
            // Wrap-around: pressing down on the last field climbs through FindSelectableOnUp until
            // nothing is above, which lands on the topmost element.
            next = current;

            Selectable temp;
            if (faitLeDessus)
            {
                while ((temp = next.FindSelectableOnDown()) != null)
                {
                    next = temp;
                }
            }
            else
            {
                while ((temp = next.FindSelectableOnUp()) != null)
                {
                    next = temp;
                }
            }
        }
        
        InputField inputField = next.GetComponent<InputField>();

        if (inputField != null) inputField.OnPointerClick(new PointerEventData(system));  //turn on the field caret (the terminating "|")

        system.SetSelectedGameObject(next.gameObject);
    }
}

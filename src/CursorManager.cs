/*
 * Each frame, picks the mouse cursor, or in VR the selection radial, from whatever GUIManager's
 * raycast currently hits. Outside VR, the hit object's layer chooses a CursorElement, and the
 * system cursor is used when none matches. In VR, the cursor is locked and hidden on Awake, and
 * the radial is shown or hidden depending on whether the hit is clickable.
 */
using System.Collections.Generic;
using UnityEngine;

public class CursorManager : MonoBehaviour
{

    private static CursorManager _instance;
    public static CursorManager Instance
    {
        get
        {
            if (_instance == null)
            {
                // Lazy lookup; while no CursorManager exists in the scene this stays null and
                // searches again on every access.
                _instance = FindObjectOfType<CursorManager>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Couches visées par les interactions avec la souris
    /// </summary>
    public LayerMask clickableLayer;

    public List<CursorElement> cursorElements;

    private void Awake()
    {
        if (UnityEngine.VR.VRSettings.enabled)
        {
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }
    }

    void Update()
    {
        if (!UnityEngine.VR.VRSettings.enabled)
        {
            // Stays -1 when nothing is hit; C# masks the shift so 1 << -1 is int.MinValue, the AND
            // is never > 0, and the default cursor is set.
            int layer = -1;
            if (GUIManager.IsOverUI && GUIManager.RaycastPointer.gameObject != null)
            {
                //Si on intercepte l'UI
                layer = GUIManager.RaycastPointer.gameObject.layer;
            }
            else if (GUIManager.RaycastGameObject.transform != null)
            {
                layer = GUIManager.RaycastGameObject.transform.gameObject.layer;
            }

            // Find returns the first match, so list order decides priority when layer masks
            // overlap.
            CursorElement activeElement = cursorElements.Find(tempCursorElement => (tempCursorElement.layers.value & 1 << layer) > 0);
            if (activeElement != null)
            {
                Cursor.SetCursor(activeElement.image, activeElement.hotSpot, activeElement.cursorMode);

            }
            else
            {
                Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
            }
        }
        else if(VRCameraBehaviour.selectionRadial != null)
        {
            bool isOverClickable = false;
            if (GUIManager.IsOverUI)
            {
                isOverClickable = (clickableLayer.value & 1 << GUIManager.RaycastPointer.gameObject.layer) > 0;
            }
            else if (GUIManager.RaycastGameObject.transform != null)
            {
                GameObjectAction action = GUIManager.RaycastGameObject.transform.gameObject.GetComponent<GameObjectAction>();
                if (action != null &&
                    action.action.Declencheurs.Contains(ActionCYRAVIK.TypeDeclencheur.click))
                {
                    // A hit counts only if it has a click trigger and CanInteract is true.
                    isOverClickable = action.CanInteract;
                }
            }

            // Show is skipped while already active, so the radial is not restarted each frame.
            if (isOverClickable && !VRCameraBehaviour.selectionRadial.IsSelectionRadialActive)
            {
                VRCameraBehaviour.selectionRadial.Show();
            }
            else if(!isOverClickable)
            {
                VRCameraBehaviour.selectionRadial.Hide();
            }
        }
    }
}

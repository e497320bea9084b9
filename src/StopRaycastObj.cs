/*
 * Registers with GUIManager in Start and starts hidden. Start calls SetActive(false) directly
 * because Hide is skipped when the state is already Close. Show and Hide toggle the panel only on
 * a real state change.
 */
using UnityEngine;


public class StopRaycastObj : UIWindow {
    RectTransform panelTransform;
    void Start() {
        panelTransform = GetComponent<RectTransform>();
        GUIManager.Instance.AddWindow(this);
        Hide();
        panelTransform.gameObject.SetActive(false);
    }
    public override void Hide()
    {
        if (!(windowState == WindowState.Close))
        {
            panelTransform.gameObject.SetActive(false);
            base.Hide();
        }

    }
    public override void Show() {
        if (!(windowState == WindowState.Open)) {
            panelTransform.gameObject.SetActive(true);
            base.Show();
        }
    }
}

/*
 * Colours one mission review tile from its activity's first status and shows the activity name as
 * a tooltip on hover. Init must run before ActuActivityUi, because Init caches the activity and
 * the Image.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof (Image))]
public class UIActivity : MonoBehaviour , IPointerEnterHandler, IPointerExitHandler {
    public Color PassColor;
    public Color ValidColor;
    public Color ErrorColor;

    
    public VEVHActivity m_activity;
    public Image m_img;

    public void Init(VEVHActivity _act) {
        m_activity = _act;
        m_img = GetComponent<Image>();

        ActuActivityUi();
    }
    public void ActuActivityUi() {
        switch (m_activity.m_firstStatus) {
            case VEVHActivity.Status.NonCommencee:
                // A not-started activity keeps the tile's current colour.
                break;
            case VEVHActivity.Status.Passed:
                m_img.color = PassColor;
                break;
            case VEVHActivity.Status.Valid:
                m_img.color = ValidColor;
                break;
            case VEVHActivity.Status.Erreur:
                m_img.color = ErrorColor;
                break;


        }
    }

    void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData) {
        GUIManager.Instance.GetGUI<UIMissionReview>().ShowToolTip(m_activity.m_activityName);
    }

    public void OnPointerExit(PointerEventData eventData) {
        GUIManager.Instance.GetGUI<UIMissionReview>().HideToolTip();
    }
}

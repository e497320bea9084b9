/*
 * Caps the popup image's preferred layout height so that it fits above a button, and lets smaller
 * sprites use their own height. The cap is computed once in Awake and is reapplied each time the
 * object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUpImageAutoSize : MonoBehaviour {

    RectTransform m_rect;
    Image m_img;
    LayoutElement m_lay;

    float m_maxHeight;

    public float ButtonHeight;

    void Awake() {
        m_rect = GetComponent<RectTransform>();
        m_img = GetComponent<Image>();
        m_lay = GetComponent<LayoutElement>();

        // For example, a world y of 400 and a ButtonHeight of 100 give a cap of 700.
        m_maxHeight = m_rect.position.y*2 - ButtonHeight;

        m_lay.preferredHeight = m_maxHeight;
    }

    void OnEnable() {
        if (m_img.sprite != null) {
            // A sprite 300 high under a 700 cap keeps 300, and a 900 sprite is clamped to 700;
            // without a sprite the height is left as it was.
            if (m_img.sprite.textureRect.height < m_maxHeight) {
                m_lay.preferredHeight = m_img.sprite.textureRect.height;
            } else {
                m_lay.preferredHeight = m_maxHeight;
            }
        }
    }
}

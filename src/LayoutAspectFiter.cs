/*
 * Each frame, copies the sizeDelta of the Image or RawImage RectTransform into the preferred width
 * and height of the LayoutElement.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(MaskableGraphic))]
[RequireComponent(typeof(LayoutElement))]
[ExecuteInEditMode]
public class LayoutAspectFiter : MonoBehaviour
{
    Image m_image;
    RawImage m_rawImage;

    LayoutElement m_layoutElement;

    void Awake()
    {
        m_image = GetComponent<Image>();
        m_rawImage = GetComponent<RawImage>();

        m_layoutElement = GetComponent<LayoutElement>();
    }


    void Update()
    {
        Vector2 size = Vector2.zero;

        if (m_image != null)
        {
            size = m_image.rectTransform.sizeDelta;
        }

        // Checked after the Image, so a RawImage overrides the Image size when both are present.
        if (m_rawImage != null)
        {
            size = m_rawImage.rectTransform.sizeDelta;
        }

        // A zero component is skipped, leaving the earlier preferred value in place.
        if (size.x != 0)
            m_layoutElement.preferredWidth = size.x;

        if (size.y != 0)
            m_layoutElement.preferredHeight = size.y;
    }
}

/*
 * Keeps a tooltip panel next to the mouse and pushes it back inside the screen when one of its
 * edges would cross a screen border. Init must run before the first LateUpdate, because LateUpdate
 * reads m_rectTransform.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(RectTransform))]
public class TooltipPanel : MonoBehaviour
{
    public Text toolTip;
    public float offsetRight;
    public float offsetLeft;
    public float offsetTop;
    public float offsetBottom;
	
    private Vector3 m_localOriginalPos;
    private Vector3 m_mousePosition;
    private RectTransform m_rectTransform;

    /// <summary>
    /// Stores the panel's starting local position, which becomes its offset from the cursor.
    /// </summary>
    public void Init()
    {
        m_localOriginalPos = transform.localPosition;
        m_rectTransform = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void LateUpdate()
    {
        Vector3 mousePosition = Input.mousePosition;
        Vector2 sizeDelta = new Vector2(m_rectTransform.rect.width, m_rectTransform.rect.height);

        // Edge positions use world-space width and height scaled by the pivot, plus the extra
        // margins, and are compared with screen pixels. For example, with pivot x 0.5, a world
        // width of 200, a zero offset, offsetLeft 10 and mouse x 50, leftPosition is 50 - 100 - 10
        // = -60.
        float leftPosition = mousePosition.x + m_rectTransform.TransformVector(m_localOriginalPos).x - m_rectTransform.pivot.x * m_rectTransform.TransformVector(sizeDelta).x - offsetLeft;
        float rightPosition = mousePosition.x + m_rectTransform.TransformVector(m_localOriginalPos).x + (1 - m_rectTransform.pivot.x) * m_rectTransform.TransformVector(sizeDelta).x + offsetRight;
        float bottomPosition = mousePosition.y + m_rectTransform.TransformVector(m_localOriginalPos).y - m_rectTransform.pivot.y * m_rectTransform.TransformVector(sizeDelta).y - offsetBottom;
        float topPosition = mousePosition.y + m_rectTransform.TransformVector(m_localOriginalPos).y + (1 - m_rectTransform.pivot.y) * m_rectTransform.TransformVector(sizeDelta).y + offsetTop;
        Vector3 currentPosition  = transform.position;
        // The left overflow check wins when the panel is wider than the screen. In the example, x
        // becomes 100 + 10 = 110, so the left edge with its margin lands at 0.
        if (leftPosition < 0)
        {
            currentPosition.x = m_rectTransform.pivot.x * m_rectTransform.TransformVector(sizeDelta).x + offsetLeft;
        }
        else
        {
            // For example, with Screen.width 1920, mouse x 1900 and offsetRight 10, rightPosition
            // is 2010, so x becomes 1920 - 100 - 10 = 1810.
            if (rightPosition > Screen.width)
            {
                currentPosition.x = Screen.width - (1 - m_rectTransform.pivot.x) * m_rectTransform.TransformVector(sizeDelta).x - offsetRight;
            }
            else
            {
                currentPosition.x = mousePosition.x + m_rectTransform.TransformVector(m_localOriginalPos).x;
            }
        }

        // The vertical axis is clamped the same way, and bottom overflow takes priority over top.
        if (bottomPosition < 0)
        {
            currentPosition.y = m_rectTransform.pivot.y * m_rectTransform.TransformVector(sizeDelta).y + offsetBottom;
        }
        else
        {
            if (topPosition > Screen.height)
            {
                currentPosition.y = Screen.height - (1 - m_rectTransform.pivot.y) * m_rectTransform.TransformVector(sizeDelta).y - offsetTop;
            }
            else
            {
                currentPosition.y = mousePosition.y + m_rectTransform.TransformVector(m_localOriginalPos).y;
            }
        }

        transform.position = currentPosition;
    }
}

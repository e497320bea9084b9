/*
 * A row in a file list that shows selection by tinting its Image between normalColor and
 * selectedColor. Each pointer click raises onClick for a single click or onDoubleClick when the
 * event counts two or more clicks, never both for the same event.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One file in UIBrowseFile's list: a click selects it, a double click also validates it.
/// </summary>
[RequireComponent(typeof(Image))]
public class FileElementUI : MonoBehaviour, IPointerClickHandler
{
    public Color normalColor = Color.white;
    public Color selectedColor = Color.cyan;

    public FileInfo fileInfo;

    public event Action onClick;
    public event Action onDoubleClick;

    public void Select()
    {
        GetComponent<Image>().color = selectedColor;
    }

    public void Deselect()
    {
        GetComponent<Image>().color = normalColor;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // A third quick click counts as a double click too, so it raises onDoubleClick again.
        if (eventData.clickCount >= 2)
        {
            if (onDoubleClick != null)
            {
                onDoubleClick();
            }
        }
        else if (onClick != null)
        {
            onClick();
        }
    }
}

using System;
using UnityEngine;

/// <summary>
/// The cursor shown over objects of the layers in the mask.
/// </summary>
[Serializable]
public class CursorElement
{
    public LayerMask layers;
    public Texture2D image;
    public Vector2 hotSpot;
    public CursorMode cursorMode;
}

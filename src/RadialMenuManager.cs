using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof (RectTransform))]
public class RadialMenuManager : UIWindow
{
    public Button closeButton;
    public RadialMenu.RadialButton buttonPrefab;
    public RadialMenu.RadialMenuElement menuPrefab;
    [Range(0.0f, 360f)]
    public float minAngle;
    [Range(0.0f, 360f)]
    public float maxAngle = 360f;
    [Range(0.0f, 360f)]
    public float startAngle;
    public float radius = 100f;
    public float smoothingRadiusLerp = 8f;
    public float childSize = 100f;
    private static RadialMenuManager _instance;
    private List<RadialMenu.IData> _allMenuData;
    private RadialMenu.RadialLayout _radialLayout;
    private Image _image;
    private RadialMenu.RadialMenuElement _radialMenuElement;

    public static RadialMenuManager Instance
    {
        get
        {
            // Falls back to a scene search when accessed before any Awake has run.
            if ((UnityEngine.Object) RadialMenuManager._instance == (UnityEngine.Object) null)
                RadialMenuManager._instance = (RadialMenuManager) UnityEngine.Object.FindObjectOfType(typeof (RadialMenuManager));
            return RadialMenuManager._instance;
        }
    }

    private void Awake()
    {
        if ((UnityEngine.Object) RadialMenuManager._instance == (UnityEngine.Object) null)
            RadialMenuManager._instance = this;
        this._allMenuData = new List<RadialMenu.IData>();
        this._image = this.closeButton.GetComponent<Image>();
        this.gameObject.SetActive(false);
        base.Hide();
    }

    public void SetData(List<RadialMenu.IData> data)
    {
        // The list is kept by reference, so later changes to it appear at the next Show.
        this._allMenuData = data;
    }

    public void SetPosition(Vector3 position)
    {
        // Keeps the close button, and so the menu centre, fully on screen. For example, a 100-wide
        // image on a 1920-wide screen clamps x to 50..1870.
        position.x = Mathf.Clamp(position.x, this._image.rectTransform.rect.width / 2f, (float) Screen.width - this._image.rectTransform.rect.width / 2f);
        position.y = Mathf.Clamp(position.y, this._image.rectTransform.rect.height / 2f, (float) Screen.height - this._image.rectTransform.rect.height / 2f);
        this.closeButton.transform.position = position;
    }

    public override void Show()
    {
        // The menu is rebuilt on every Show, even when already open, so it reflects the latest
        // SetData.
        this.Reset();
        this.ConstructMenu(this._allMenuData);
        if (this.windowState == UIWindow.WindowState.Open)
            return;
        this.gameObject.SetActive(true);
        base.Show();
    }

    public override void Hide()
    {
        this.Hide((Action) null);
    }

    public void Hide(Action closeCallback)
    {
        // Once the window is in the Close state, Hide does nothing and closeCallback is never
        // called.
        if (this.windowState == UIWindow.WindowState.Close)
            return;
        base.Hide();
        // Deactivation, cleanup and the callback wait until the close animation finishes.
        this._radialMenuElement.Close((Action) (() =>
        {
            this.gameObject.SetActive(false);
            this.Reset();
            if (closeCallback == null)
                return;
            closeCallback();
        }));
    }

    private void Reset()
    {
        // DestroyImmediate removes the old element and layout before ConstructMenu adds new ones
        // in the same frame.
        if ((UnityEngine.Object) this._radialMenuElement != (UnityEngine.Object) null)
            UnityEngine.Object.DestroyImmediate((UnityEngine.Object) this._radialMenuElement);
        if (!((UnityEngine.Object) this._radialLayout != (UnityEngine.Object) null))
            return;
        UnityEngine.Object.DestroyImmediate((UnityEngine.Object) this._radialLayout.gameObject);
    }

    private void ConstructMenu(List<RadialMenu.IData> datas)
    {
        this._radialLayout = new GameObject("Radial Layout").AddComponent<RadialMenu.RadialLayout>();
        this._radialLayout.transform.SetParent(this.closeButton.transform, false);
        this._radialLayout.transform.localScale = Vector3.one;
        this._radialLayout.minAngle = this.minAngle;
        this._radialLayout.maxAngle = this.maxAngle;
        this._radialLayout.startAngle = this.startAngle;
        // All entries are wrapped in one root menu with an empty title.
        RadialMenu.DataMenu data = new RadialMenu.DataMenu(string.Empty, datas);
        this._radialMenuElement = this.closeButton.gameObject.AddComponent<RadialMenu.RadialMenuElement>();
        this._radialMenuElement.radialMenuManager = this;
        this._radialMenuElement.Init((RadialMenu.IData) data, this._radialMenuElement);
        this._radialMenuElement.Open();
    }
}

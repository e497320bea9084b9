/*
 * Builds a radial menu around the close button and removes it again, as a window that can be shown
 * and hidden. SetData stores the entries. Each Show first destroys any previous menu, then adds a
 * new RadialLayout child under the close button and a RadialMenuElement holding the entries in a
 * root DataMenu with an empty title. Hide changes the window state at once, but deactivates the
 * object and cleans up only when the element's Close callback runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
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
            if (_instance == null)
                _instance = FindObjectOfType<RadialMenuManager>();
            return _instance;
        }
    }

    private void Awake()
    {
        if (_instance == null)
            _instance = this;
        _allMenuData = new List<RadialMenu.IData>();
        _image = closeButton.GetComponent<Image>();
        // Calls base.Hide rather than the override, so no menu element has to exist yet.
        gameObject.SetActive(false);
        base.Hide();
    }

    public void SetData(List<RadialMenu.IData> data)
    {
        _allMenuData = data;
    }

    public void SetPosition(Vector3 position)
    {
        // With a 100-wide image on a 1920-wide screen, x is clamped to the range 50 to 1870.
        position.x = Mathf.Clamp(position.x, _image.rectTransform.rect.width / 2f, Screen.width - _image.rectTransform.rect.width / 2f);
        position.y = Mathf.Clamp(position.y, _image.rectTransform.rect.height / 2f, Screen.height - _image.rectTransform.rect.height / 2f);
        closeButton.transform.position = position;
    }

    public override void Show()
    {
        // Reset and rebuild happen before the open check, so calling Show while the menu is open
        // rebuilds it with the current data.
        Reset();
        ConstructMenu(_allMenuData);
        if (windowState == WindowState.Open)
            return;
        gameObject.SetActive(true);
        base.Show();
    }

    public override void Hide()
    {
        Hide(null);
    }

    public void Hide(Action closeCallback)
    {
        if (windowState == WindowState.Close)
            return;
        base.Hide();
        // After the element finishes closing, the caller's callback runs last, after the
        // deactivate and the cleanup.
        _radialMenuElement.Close(() =>
        {
            gameObject.SetActive(false);
            Reset();
            if (closeCallback == null)
                return;
            closeCallback();
        });
    }

    private void Reset()
    {
        if (_radialMenuElement != null)
            DestroyImmediate(_radialMenuElement);
        if (_radialLayout == null)
            return;
        DestroyImmediate(_radialLayout.gameObject);
    }

    private void ConstructMenu(List<RadialMenu.IData> datas)
    {
        _radialLayout = new GameObject("Radial Layout").AddComponent<RadialMenu.RadialLayout>();
        // Passing false keeps the layout at the button's local origin.
        _radialLayout.transform.SetParent(closeButton.transform, false);
        _radialLayout.transform.localScale = Vector3.one;
        _radialLayout.minAngle = minAngle;
        _radialLayout.maxAngle = maxAngle;
        _radialLayout.startAngle = startAngle;
        RadialMenu.DataMenu data = new RadialMenu.DataMenu(string.Empty, datas);
        _radialMenuElement = closeButton.gameObject.AddComponent<RadialMenu.RadialMenuElement>();
        _radialMenuElement.radialMenuManager = this;
        _radialMenuElement.Init(data, _radialMenuElement);
        _radialMenuElement.Open();
    }
}

/*
 * Loading window, registered with GUIManager, that shows a message and a progress bar in one of
 * two styles. Normal shows the first bar style and a percentage text that SetValue updates. Loop
 * shows the second style and advances the fill every 0.1 s, wrapping to empty, until Hide cancels
 * the repetition. Show and Hide act only when the window is not already in the target state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GUIChargement : UIWindow
{
    public enum Style
    {
        Normal,
        Loop,
    }

    public Text texteChargementGlobal;

    public Image imageLoadingBar;

    /// <summary>
    /// Indexed by style: element 0 is used for Normal and element 1 for Loop, so the list needs at
    /// least two entries.
    /// </summary>
    public List<Image> loadingBarStyles;

    public Text textValue;

    public int nbItemLoadingBar = 13;

    Style _style;

    void Awake()
    {
        GUIManager.Instance.AddWindow(this);
        Hide();
    }

    public override void Hide()
    {
        if (windowState != WindowState.Close)
        {
            if (_style == Style.Loop)
            {
                // Stops the repeating call that Show started for the Loop style.
                CancelInvoke("AnimateProgressBar");
            }
            gameObject.SetActive(false);
            base.Hide();
        }
    }

    public void Show(string texte, Style style)
    {
        if (windowState != WindowState.Open)
        {
            _style = style;
            textValue.text = "0%";
            imageLoadingBar.fillAmount = 0;
            textValue.gameObject.SetActive(false);

            foreach (Image image in loadingBarStyles)
            {
                image.gameObject.SetActive(false);
            }
            switch (_style)
            {
                case Style.Normal:
                    loadingBarStyles[0].gameObject.SetActive(true);
                    textValue.gameObject.SetActive(true);
                    break;
                case Style.Loop:
                    loadingBarStyles[1].gameObject.SetActive(true);
                    InvokeRepeating("AnimateProgressBar", 0.0f, 0.1f);
                    break;
            }
            gameObject.SetActive(true);
            texteChargementGlobal.text = texte;
            base.Show();
        }
    }

    public void SetValue(float value)
    {
        // For example, 0.425 shows "42.5%" and fills the bar to 0.425.
        textValue.text = string.Format("{0:0.0}", value * 100) + "%";
        imageLoadingBar.fillAmount = value;
    }

    void AnimateProgressBar()
    {
        float value = imageLoadingBar.fillAmount;
        // Each tick adds 1/nbItemLoadingBar (1/13 by default). The bar fills in about that many
        // steps, then goes back to empty once it passes 1.
        value += 1.0f / nbItemLoadingBar;
        if (value > 1) value = 0;
        imageLoadingBar.fillAmount = value;
    }
}

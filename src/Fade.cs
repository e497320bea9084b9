using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Covers the screen with a full-screen image and uncovers it, over time.
/// </summary>
public class Fade : MonoBehaviour
{
    private static Fade _instance;
    public static Fade Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<Fade>();
            }

            return _instance;
        }
    }

    public Image fadeImage;

    private Coroutine m_fade;

    /// <summary>
    /// Covers the screen over time, then calls back.
    /// </summary>
    public static void In(float time, Action callback)
    {
        Instance.FadeTo(1f, time, callback);
    }

    /// <summary>
    /// Uncovers the screen over time.
    /// </summary>
    public static void Out(float time)
    {
        Instance.FadeTo(0f, time, null);
    }

    private void FadeTo(float alpha, float time, Action callback)
    {
        if (m_fade != null)
        {
            StopCoroutine(m_fade);
        }
        fadeImage.gameObject.SetActive(true);
        m_fade = StartCoroutine(FadeRoutine(alpha, time, callback));
    }

    private IEnumerator FadeRoutine(float alpha, float time, Action callback)
    {
        Color color = fadeImage.color;
        float start = color.a;
        for (float elapsed = 0; elapsed < time; elapsed += Time.deltaTime)
        {
            color.a = Mathf.Lerp(start, alpha, elapsed / time);
            fadeImage.color = color;
            yield return null;
        }
        color.a = alpha;
        fadeImage.color = color;
        // Uncovered, the image no longer stops the pointer.
        fadeImage.gameObject.SetActive(alpha > 0);
        m_fade = null;
        if (callback != null)
        {
            callback();
        }
    }
}

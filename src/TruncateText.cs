/*
 * Each frame, fits the Text content into its RectTransform width. When the full text is too wide,
 * it is cut to fit and outText is added. The full text is kept in texte.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
[RequireComponent(typeof(Text))]
public class TruncateText : MonoBehaviour
{
    public string texte;
    public string outText;

    private Text m_uiText;
    /// <summary>
    /// Last text this script wrote, so its own writes can be told apart from outside changes.
    /// </summary>
    private string m_truncateText;

    private void Awake()
    {
        m_uiText = GetComponent<Text>();
    }

    // Update is called once per frame
    void Update()
    {
        // A difference means something else set the Text, so that becomes the new full text.
        if (m_uiText.text != m_truncateText)
            texte = m_uiText.text;

        float sizeText = GetTextSize(m_uiText, texte);
        float rectWidth = ((RectTransform)transform).rect.width;

        if (sizeText > rectWidth)
        {
            string truncateText = GetTruncateText(m_uiText, texte, rectWidth);

            // When outText is empty or no narrower than the cut text, the result is outText alone,
            // or empty.
            if (outText != string.Empty && outText != null && GetTextSize(m_uiText, truncateText) - GetTextSize(m_uiText, outText) > 0)
            {
                // Drops the last character until the text plus outText, with a 20-unit margin,
                // fits; at least one character stays.
                while (GetTextSize(m_uiText, truncateText + outText) + 20 > rectWidth)
                {
                    if ((truncateText.Length - 1) > 0)
                        truncateText = truncateText.Remove(truncateText.Length - 1);
                    else
                        break;
                }
            }
            else
            {
                truncateText = string.Empty;
            }

            truncateText += outText;

            m_truncateText = truncateText;
            m_uiText.text = truncateText;
        }
        else
        {
            m_uiText.text = texte;
            m_truncateText = m_uiText.text;
        }
    }

    private float GetTextSize(Text uiText, string text)
    {
        // Preferred width uses the generation settings of the current rect size.
        return uiText.cachedTextGenerator.GetPreferredWidth(text, uiText.GetGenerationSettings(uiText.rectTransform.rect.size));
    }

    /// <summary>
    /// Adds each character's font advance at the Text font size and stops before the first one that
    /// passes maxWidth. Example: with an advance of 30 and a width of 100, three characters are
    /// kept (90), because the fourth reaches 120.
    /// </summary>
    private string GetTruncateText(Text uiText, string text, float maxWidth)
    {
        List<char> chars = new List<char>();
        int totalWidth = 0;
        char[] arrayChar = text.ToCharArray();

        foreach (char c in arrayChar)
        {
            CharacterInfo info = new CharacterInfo();
            m_uiText.font.GetCharacterInfo(c, out info, uiText.fontSize);

            totalWidth += info.advance;

            if (totalWidth > maxWidth)
                break;

            chars.Add(c);
        }

        return new string(chars.ToArray());
    }
}

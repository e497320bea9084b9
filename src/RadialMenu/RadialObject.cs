/*
 * Base for radial menu items: Awake caches the Image and the first child Text, and Fade sets the
 * alpha of both together.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RadialMenu
{
    public abstract class RadialObject : MonoBehaviour
    {
        [HideInInspector]
        public string elementName;
        [HideInInspector]
        public RadialMenuManager radialMenuManager;
        protected Text uiText;
        protected Image uiImage;

        public abstract void Init(IData data);

        public void Fade(float value)
        {
            Color color = uiImage.color;
            color.a = value;
            uiImage.color = color;
            Color color2 = uiText.color;
            color2.a = value;
            uiText.color = color2;
        }

        /// <summary>
        /// Subclasses that override Awake must call this, or Fade finds uiImage and uiText unset.
        /// </summary>
        protected virtual void Awake()
        {
            uiImage = GetComponent<Image>();
            uiText = GetComponentInChildren<Text>();
        }
    }
}

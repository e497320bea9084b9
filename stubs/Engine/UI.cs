// Stand-in for UnityEngine.UI and the UI parts of UnityEngine (Canvas, CanvasGroup, Font,
// CharacterInfo, TextGenerator), written for this project from the scripts' use of them. Nothing is
// drawn: components keep their state, raise their events and answer the queries the scripts make.
// Text metrics are a fixed advance per character: round(fontSize * 0.6) pixels.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public bool interactable = true, blocksRaycasts = true, ignoreParentGroups;

        /// <summary>Whether the enabled groups on the object and its parents (up to one ignoring its
        /// parents) let it be raycast (or interacted with).</summary>
        internal static bool Allows(GameObject go, bool raycast)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
                foreach (CanvasGroup g in t.gameObject.GetComponents<CanvasGroup>())
                {
                    if (!g.isActiveAndEnabled) continue;
                    if (!(raycast ? g.blocksRaycasts : g.interactable)) return false;
                    if (g.ignoreParentGroups) return true;
                }
            return true;
        }
    }

    public struct CharacterInfo { public int index, size, advance; }

    public class Font : Object
    {
        internal static readonly Font s_default = new Font("Arial");
        public Font(string name) { this.name = name; }
        internal static int Advance(int size) { return Mathf.RoundToInt((size > 0 ? size : 14) * 0.6f); }
        /// <summary>
        /// Always returns true with the one fixed advance; Unity returns false for a character not
        /// yet in the font texture, and its advances differ from glyph to glyph.
        /// </summary>
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size)
        {
            info = new CharacterInfo { index = ch, size = size, advance = Advance(size) };
            return true;
        }
    }

    public struct TextGenerationSettings
    {
        public Font font;
        public int fontSize;
        public Color color;
        public Vector2 generationExtents;
        public float scaleFactor;
        public bool richText;
    }

    public class TextGenerator
    {
        /// <summary>The widest line, at the same per-character advance as Font.GetCharacterInfo.</summary>
        public float GetPreferredWidth(string str, TextGenerationSettings settings)
        {
            // Rich-text tags count as characters here, whereas Unity's generator leaves them out
            // when richText is set. Example: fontSize 20 gives an advance of round(12.0) = 12, so
            // "ab\ncde" measures 3 × 12 = 36 pixels.
            int advance = Font.Advance(settings.fontSize);
            return (str ?? "").Split('\n').Max(line => line.TrimEnd('\r').Length) * advance;
        }
    }

    /// <summary>Records the properties a layout drives (an editor matter): nothing to keep here.</summary>
    public struct DrivenRectTransformTracker
    {
        public void Clear() { }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        /// <summary>
        /// Null here; Unity's Graphic gives a default white texture, and neither a sprite-less
        /// Image nor a Text (its font's texture) gives null there.
        /// </summary>
        public virtual Texture mainTexture { get { return null; } }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        [SerializeField] Font m_Font = Font.s_default;
        [SerializeField] int m_FontSize = 14;
        [NonSerialized] TextGenerator m_Generator;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public Font font { get { return m_Font; } set { m_Font = value; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public TextGenerator cachedTextGenerator { get { return m_Generator ?? (m_Generator = new TextGenerator()); } }
        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            return new TextGenerationSettings { font = font, fontSize = fontSize, color = color, generationExtents = extents, scaleFactor = 1f, richText = true };
        }
        public virtual float preferredWidth { get { return cachedTextGenerator.GetPreferredWidth(m_Text, GetGenerationSettings(Vector2.zero)); } }
        public override Texture mainTexture { get { return null; } }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;
        [SerializeField] bool m_PreserveAspect;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
        public bool preserveAspect { get { return m_PreserveAspect; } set { m_PreserveAspect = value; } }
        public override Texture mainTexture { get { return m_Sprite ? m_Sprite.texture : null; } }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        public override Texture mainTexture { get { return m_Texture; } }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour, IPointerDownHandler, ISelectHandler, IDeselectHandler
    {
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        /// <summary>
        /// Falls back to an Image on the same object when the target graphic is not one; Unity's
        /// image gives only the target graphic cast to Image.
        /// </summary>
        public Image image { get { return m_TargetGraphic as Image ?? GetComponent<Image>(); } set { m_TargetGraphic = value; } }

        /// <summary>Interactable, and no enabled CanvasGroup above forbids it.</summary>
        public virtual bool IsInteractable() { return m_Interactable && CanvasGroup.Allows(gameObject, false); }

        public virtual void Select()
        {
            EventSystem es = EventSystem.current;
            if (es && !es.alreadySelecting) es.SetSelectedGameObject(gameObject);
        }
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsInteractable() && EventSystem.current)
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
        }
        // The selection's visual state (a renderer matter): nothing to change.
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }

        public Selectable FindSelectableOnUp() { return FindSelectable(new Vector2(0f, 1f)); }
        public Selectable FindSelectableOnDown() { return FindSelectable(new Vector2(0f, -1f)); }

        /// <summary>Among the other active interactable selectables whose screen centre lies in that
        /// direction, the one with the best (distance along dir) / (squared distance): the nearest,
        /// favouring those in line. Null when none lies that way.</summary>
        public Selectable FindSelectable(Vector2 dir)
        {
            Vector2 me = Centre(this);
            Selectable best = null;
            float bestScore = 0f;
            foreach (Selectable s in FindObjectsOfType<Selectable>())
            {
                if (s == this || !s.IsActive() || !s.IsInteractable()) continue;
                Vector2 d = Centre(s) - me;
                float along = d.x * dir.x + d.y * dir.y;
                if (along <= 0f) continue;
                float score = along / d.sqrMagnitude;
                if (score > bestScore) { bestScore = score; best = s; }
            }
            return best;
        }

        static Vector2 Centre(Component c)
        {
            var rt = c.transform as RectTransform;
            return rt != null ? (Vector2)EventSystem.ScreenRect(rt).center : (Vector2)c.transform.position;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        /// <summary>A left click invokes onClick when the button is active and interactable.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group { get { return m_Group; } set { m_Group = value; if (m_IsOn && value && IsActive()) value.NotifyToggleOn(this); } }

        /// <summary>Setting it raises onValueChanged when it changes; in an active group that forbids
        /// switching off, the last toggle on stays on, and turning one on turns the others off.</summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                bool old = m_IsOn;
                m_IsOn = value;
                if (m_Group && m_Group.IsActive() && IsActive() && (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff)))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this);
                }
                if (m_IsOn != old) onValueChanged.Invoke(m_IsOn);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable()) isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        IEnumerable<Toggle> Toggles() { return FindObjectsOfType<Toggle>().Where(t => t.group == this && t.IsActive()); }
        /// <summary>
        /// A toggle that is not in this group is accepted here; Unity throws an ArgumentException
        /// for it.
        /// </summary>
        public void NotifyToggleOn(Toggle toggle) { foreach (Toggle t in Toggles()) if (t != toggle) t.isOn = false; }
        public bool AnyTogglesOn() { return Toggles().Any(t => t.isOn); }
    }

    public class Dropdown : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class OptionData
        {
            public string text;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] int m_Value;
        public Text captionText;
        public DropdownEvent onValueChanged = new DropdownEvent();

        public List<OptionData> options { get { return m_Options; } set { m_Options = value; RefreshShownValue(); } }

        /// <summary>Clamped to the options; raises onValueChanged when it changes.</summary>
        public int value
        {
            get { return m_Value; }
            set
            {
                if (m_Options.Count == 0 || value == m_Value) return;
                m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1);
                RefreshShownValue();
                onValueChanged.Invoke(m_Value);
            }
        }

        public void ClearOptions() { m_Options.Clear(); m_Value = 0; RefreshShownValue(); }
        public void AddOptions(List<string> texts) { foreach (string t in texts) m_Options.Add(new OptionData(t)); RefreshShownValue(); }
        public void RefreshShownValue()
        {
            if (captionText) captionText.text = m_Value >= 0 && m_Value < m_Options.Count ? m_Options[m_Value].text ?? "" : "";
        }
        // Opening the list is a visual matter; a choice is made by setting value.
        public virtual void OnPointerClick(PointerEventData eventData) { }
    }

    public class InputField : Selectable, IPointerClickHandler
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [SerializeField] string m_Text = "";
        public Text textComponent;
        public int characterLimit;
        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public bool isFocused { get; private set; }

        /// <summary>Shown in textComponent; raises onValueChanged when it changes.</summary>
        public string text
        {
            get { return m_Text; }
            set
            {
                string v = value ?? "";
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (v == m_Text) return;
                m_Text = v;
                if (textComponent) textComponent.text = v;
                onValueChanged.Invoke(v);
            }
        }

        /// <summary>
        /// Focus is taken at once here; Unity activates the field on its next update.
        /// </summary>
        public void ActivateInputField() { if (IsActive() && IsInteractable()) isFocused = true; }
        /// <summary>Ends the edit: onEndEdit gets the text.</summary>
        public void DeactivateInputField() { if (!isFocused) return; isFocused = false; onEndEdit.Invoke(m_Text); }

        /// <summary>Selects the field and turns its caret on.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            Select();
            ActivateInputField();
        }
        public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }
        protected override void OnDisable() { isFocused = false; base.OnDisable(); }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        [SerializeField] float m_MinValue, m_MaxValue = 1f, m_Value;
        public SliderEvent onValueChanged = new SliderEvent();

        public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value, true); } }
        /// <summary>Clamped to [minValue, maxValue]; raises onValueChanged when it changes.</summary>
        public float value { get { return m_Value; } set { Set(value, true); } }

        void Set(float v, bool notify)
        {
            float c = Mathf.Clamp(v, Mathf.Min(m_MinValue, m_MaxValue), Mathf.Max(m_MinValue, m_MaxValue));
            if (c == m_Value) return;
            m_Value = c;
            if (notify) onValueChanged.Invoke(c);
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour
    {
        [SerializeField] float m_PreferredWidth = -1, m_PreferredHeight = -1;
        public virtual float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; } }
        public virtual float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; } }
    }

    /// <summary>A layout group is rebuilt (the two input passes and the two set passes) once per
    /// frame after Update while it is dirty: after it is enabled or SetDirty is called.</summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        static readonly List<LayoutGroup> s_dirty = new List<LayoutGroup>();
        protected DrivenRectTransformTracker m_Tracker;

        public abstract void CalculateLayoutInputHorizontal();
        public abstract void CalculateLayoutInputVertical();
        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();

        protected override void OnEnable() { base.OnEnable(); SetDirty(); }
        protected override void OnDisable() { m_Tracker.Clear(); s_dirty.Remove(this); base.OnDisable(); }

        protected void SetDirty()
        {
            if (!s_dirty.Contains(this)) s_dirty.Add(this);
            Host.AddPoller(Rebuild);
            Host.AddReset(s_dirty.Clear);
        }

        static void Rebuild()
        {
            LayoutGroup[] groups = s_dirty.ToArray();
            s_dirty.Clear();
            foreach (LayoutGroup g in groups)
            {
                if (!g || !g.IsActive()) continue;
                g.CalculateLayoutInputHorizontal(); g.SetLayoutHorizontal();
                g.CalculateLayoutInputVertical(); g.SetLayoutVertical();
            }
        }
    }

    /// <summary>Keeps the ratio only: no layout is computed.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class AspectRatioFitter : UIBehaviour
    {
        public float aspectRatio = 1f;
    }
}

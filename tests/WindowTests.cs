/*
 * Tests that build UI windows under one shared canvas and drive them through simulated pointer
 * events, frames and elapsed time. WindowTest creates the canvas lazily, parented to an object
 * carrying an EventSystem and the GUIManager. Win adds one window component on its own child
 * object and runs the test's wiring callback in the same Host.Build step. Each test then calls
 * Show or Init and checks visibility through activeSelf, along with label texts, callback order,
 * mixer parameters and GUIManager's static pointer flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>Builds windows under a canvas beside an EventSystem and the GUIManager, as a scene holds them.</summary>
public abstract class WindowTest : EngineTest
{
    /// <summary>
    /// Cached canvas. xUnit builds a new test-class instance for each test, so this field starts
    /// null in every test.
    /// </summary>
    Transform canvas;

    protected Transform Canvas()
    {
        // Unity's overloaded bool treats a destroyed Transform as false, so a destroyed canvas is
        // rebuilt here. The canvas's parent carries EventSystem and GUIManager, which the Click
        // helper and the GUIManager tests depend on.
        if (!canvas) Host.Build(() => canvas = Game.Ui("Canvas", new GameObject("Managers", typeof(EventSystem), typeof(GUIManager)).transform, typeof(Canvas)).transform);
        return canvas;
    }

    /// <summary>
    /// AddComponent and wire both run inside a single Host.Build call, so the window's references
    /// are assigned in the same build step that creates it. The component is returned through the
    /// captured local w.
    /// </summary>
    protected T Win<T>(Action<T> wire) where T : Component
    {
        T w = null;
        Host.Build(() => { w = Game.Ui(typeof(T).Name, Canvas()).AddComponent<T>(); wire(w); });
        return w;
    }

    protected static Text Lbl(Component c) { return Game.Label("Text", c.transform); }
    protected static Button Btn(Component c, UnityEngine.Events.UnityAction a = null) { return Game.Button("Button", c.transform, a); }
    /// <summary>
    /// Reads activeSelf, not activeInHierarchy, so this reports only the window's own Show/Hide
    /// state.
    /// </summary>
    protected static bool On(Component c) { return c.gameObject.activeSelf; }
    /// <summary>
    /// Clicks travel through Host.PointerClick on the GameObject, so listeners fire through the
    /// event path instead of being invoked directly.
    /// </summary>
    protected static void Click(Component c) { Host.PointerClick(c.gameObject); }
}

/// <summary>The small windows (E2 to E9, E15), each driven by its buttons.</summary>
public class WindowTests : WindowTest
{
    [Fact]
    public void Choix_YesAndNoHideThenCallBack()
    {
        var picks = new List<GUIChoix.Choix>();
        Button yes = null, no = null;
        var w = Win<GUIChoix>(c => { c.text = Lbl(c); yes = Btn(c, c.Yes); no = Btn(c, c.No); });
        Assert.False(On(w));
        w.Show("Continuer ?", picks.Add);
        Assert.True(On(w) && w.text.text == "Continuer ?");
        Click(yes);
        Assert.False(On(w));
        // The No callback calls Show again. The window still ends up visible with "Rouvert", which
        // shows that the answer hides the window before the callback runs; a hide after the
        // callback would close the reopened window.
        w.Show("Encore ?", c => { picks.Add(c); w.Show("Rouvert", picks.Add); });
        Click(no);
        Assert.Equal(new[] { GUIChoix.Choix.Yes, GUIChoix.Choix.No }, picks);
        Assert.True(On(w) && w.text.text == "Rouvert");
    }

    [Fact]
    public void Information_ClosesAfterItsDelayUnlessItsButtonOrANewMessageCancels()
    {
        var w = Win<GUIInformation>(i => { i.m_message = Lbl(i); i.m_button = Btn(i); });
        int pressed = 0;
        // Sets the message, the button action and a delay of 1 second. Show then starts the
        // countdown.
        w.Init("Sauvegarde faite", () => pressed++, 1f);
        w.Show();
        Host.RunFor(0.9f);
        Assert.True(On(w) && w.m_message.text == "Sauvegarde faite");
        // 0.9 + 0.2 = 1.1 seconds, which is past the 1 second delay, so the window has closed
        // itself.
        Host.RunFor(0.2f);
        Assert.False(On(w));
        w.Show();
        Host.RunFor(0.5f);
        Click(w.m_button);
        Host.RunFor(2f);
        // The click at 0.5 seconds stopped the auto-close: 2 more seconds pass and the window
        // stays open. pressed is 1, so the button runs the action without hiding the window.
        Assert.True(On(w) && pressed == 1);
        w.Init("Second", null, 1f);
        w.Show();
        Host.RunFor(0.5f);
        // Init without a delay while 0.5 seconds of the earlier 1 second were still pending. The
        // window is still open 2 seconds later, so the pending close was dropped.
        w.Init("Troisieme", null);
        Host.RunFor(2f);
        Assert.True(On(w));
    }

    [Fact]
    public void Loading_ShowsProgressAndCancels()
    {
        int cancelled = 0;
        var w = Win<GUILoading>(l => { l.m_message = Lbl(l); l.m_value = Lbl(l); l.m_downloadSprite = (RectTransform)Btn(l).transform; l.m_cancelButton = Btn(l); });
        w.cancelEvent = () => cancelled++;
        Assert.False(On(w));
        w.Init("Telechargement");
        w.Show();
        // Show resets the progress sprite's x scale to 0. SetValue(0.5f) then gives x scale 0.5
        // and the text "50.0%", a one-decimal percent.
        Assert.Equal(new Vector3(0, 1, 1), w.m_downloadSprite.localScale);
        w.SetValue(0.5f);
        Assert.Equal("50.0%", w.m_value.text);
        Assert.Equal(new Vector3(0.5f, 1, 1), w.m_downloadSprite.localScale);
        Click(w.m_cancelButton);
        Assert.Equal(1, cancelled);
    }

    [Fact]
    public void Message_LabelByTypeAndButtonEvent()
    {
        // Loads the French text table so the localized labels "OK" and "Annuler" resolve for the
        // two TypeInformation values.
        TextManager.AddXml("texts", Resources.Load<TextAsset>("fr/texts").text, "fr");
        int pressed = 0;
        var w = Win<GUIMessage>(m => { m.m_message = Lbl(m); m.m_button = Btn(m); m.m_buttonText = Lbl(m.m_button); });
        w.Init("Fini", GUIMessage.TypeInformation.OK, () => pressed++);
        w.Show();
        Assert.Equal("OK", w.m_buttonText.text);
        Click(w.m_button);
        Assert.True(On(w) && pressed == 1);
        w.Init("Patientez", GUIMessage.TypeInformation.WAIT, null);
        Assert.Equal("Annuler", w.m_buttonText.text);
        // The string overload sets the label directly. pressed goes from 1 to 11, not 12, so
        // re-Init replaces the earlier handler instead of adding to it.
        w.Init("Fini", "Fermer", () => pressed += 10);
        Click(w.m_button);
        Assert.True(w.m_buttonText.text == "Fermer" && pressed == 11);
    }

    [Fact]
    public void Chargement_NormalBarThenLoopUntilHide()
    {
        var w = Win<GUIChargement>(c =>
        {
            c.texteChargementGlobal = Lbl(c);
            c.textValue = Lbl(c);
            c.loadingBarStyles = new List<Image> { Btn(c).image, Btn(c).image };
            c.imageLoadingBar = c.loadingBarStyles[0];
        });
        Image[] bars = w.loadingBarStyles.ToArray();
        Assert.False(On(w));
        w.Show("Chargement", GUIChargement.Style.Normal);
        // Normal style shows the percent text and the first bar image, and leaves the second one
        // hidden.
        Assert.Equal(new[] { true, true, false }, new Component[] { w.textValue, bars[0], bars[1] }.Select(On));
        w.SetValue(0.425f);
        Assert.Equal("42.5%", w.textValue.text);
        Assert.Equal(0.425f, w.imageLoadingBar.fillAmount);
        w.Hide();
        w.Show("Patientez", GUIChargement.Style.Loop);
        // Loop style hides the percent text and swaps to the second bar.
        Assert.Equal(new[] { false, false, true }, new Component[] { w.textValue, bars[0], bars[1] }.Select(On));
        var fills = new List<float>();
        for (int i = 0; i < 120; i++) { Host.Frame(); fills.Add(w.imageLoadingBar.fillAmount); }
        // Skip(1) shifts the indices, so f at index i is fills[i + 1] and is compared with
        // fills[i], the frame before. A drop means the looping fill wrapped around after reaching
        // over 0.9.
        Assert.True(fills.Max() > 0.9f && fills.Skip(1).Where((f, i) => f < fills[i]).Any());
        w.Hide();
        w.Show("Chargement", GUIChargement.Style.Normal);
        Host.RunFor(0.5f);
        // After Hide and a Normal Show, half a second of frames leaves the fill at 0, so the loop
        // animation does not carry into Normal style.
        Assert.Equal(0f, w.imageLoadingBar.fillAmount);
    }

    [Fact]
    public void InputField_ValidSendsTheTextAndCancelCallsBack()
    {
        var got = new List<string>();
        InputField field = null;
        Button valid = null, cancel = null;
        var w = Win<UIInputField>(u =>
        {
            field = Game.Ui("Field", u.transform, typeof(Image), typeof(InputField)).GetComponent<InputField>();
            valid = Btn(u, () => u.ValidInputField(field));
            cancel = Btn(u, u.Cancel);
        });
        w.validEvent.AddListener(got.Add);
        // The expected list order "Dupont" then "cancel" checks that valid passes the field's
        // current text and that cancel calls back afterwards.
        w.cancelEvent = () => got.Add("cancel");
        Assert.False(On(w));
        w.Show();
        field.text = "Dupont";
        Click(valid);
        Click(cancel);
        Assert.Equal(new[] { "Dupont", "cancel" }, got);
    }

    [Fact]
    public void Settings_SlidersToMixerToggleToScreen()
    {
        var mixer = new AudioMixer("Game");
        Slider[] sliders = null;
        GameObject panel = null;
        var w = Win<UISettingsManager>(s =>
        {
            s.GameAudioMixer = mixer;
            s.version = Lbl(s);
            // UIPanelTransform is set through Host.SetField, and SwitchAffichage toggles that
            // panel.
            Host.SetField(s, "UIPanelTransform", (panel = Game.Ui("Panel", s.transform)).transform);
            // Each setter is paired with its own slider, and the listener passes that slider to
            // the setter on every value change.
            sliders = new System.Action<Slider>[] { s.SetMusiqueSound, s.SetAmbianceSound, s.SetEffectsSound }.Select(set =>
            {
                Slider sl = Game.Ui("Slider", panel.transform, typeof(Slider)).GetComponent<Slider>();
                sl.minValue = -80;
                sl.onValueChanged.AddListener(v => set(sl));
                return sl;
            }).ToArray();
            s.ScreenSizeChoice = Game.Ui("FullScreen", panel.transform, typeof(Toggle)).GetComponent<Toggle>();
            s.ScreenSizeChoice.onValueChanged.AddListener(on => s.SwitchFullScreen());
        });
        Assert.Equal("Version : " + Managers.version, w.version.text);
        Assert.False(panel.activeSelf || w.ScreenSizeChoice.isOn);
        w.SwitchAffichage();
        sliders[0].value = -20; sliders[1].value = -40; sliders[2].value = -5;
        float v;
        // Exposed parameter names map in slider order. The fallback of 1 when GetFloat fails can
        // never match the negative expected values, so a missing parameter fails the test.
        Assert.Equal(new[] { -20f, -40f, -5f }, new[] { "MusicVolume", "BruitsVolume", "SfxVolume" }.Select(n => mixer.GetFloat(n, out v) ? v : 1));
        Click(w.ScreenSizeChoice);
        // Each toggle click calls SwitchFullScreen, and two clicks return Screen.fullScreen to
        // false.
        Assert.True(Screen.fullScreen);
        Click(w.ScreenSizeChoice);
        Assert.False(Screen.fullScreen);
        w.SwitchAffichage();
        Assert.False(panel.activeSelf);
    }

    [Fact]
    public void Audio_PushToTalkAndMicroButton()
    {
        GameObject micro = null;
        var w = Win<UIAudio>(a =>
        {
            // The micro button sits beside the window under the canvas, not inside it, so
            // push-to-talk works while the window is hidden.
            micro = Game.Ui("Micro", a.transform.parent, typeof(Image));
            a.microButton = (RectTransform)micro.transform;
            var trigger = micro.AddComponent<EventTrigger>();
            // Since C# 5, each foreach iteration has its own on, so the PointerDown listener keeps
            // true and the PointerUp listener keeps false.
            foreach (bool on in new[] { true, false })
            {
                var e = new EventTrigger.Entry { eventID = on ? EventTriggerType.PointerDown : EventTriggerType.PointerUp };
                e.callback.AddListener(d => a.TransmitVoice(on));
                trigger.triggers.Add(e);
            }
        });
        Assert.False(On(w));
        Host.PointerDown(micro);
        Assert.True(CrossPlatformInputManager.GetButton("PushToTalk"));
        Host.PointerUp(micro);
        Assert.False(CrossPlatformInputManager.GetButton("PushToTalk"));
        w.Show();
        // Show hides the micro button, and ShowButtonMicro brings it back.
        Assert.True(On(w) && !micro.activeSelf);
        w.ShowButtonMicro();
        Assert.True(micro.activeSelf);
    }

    /// <summary>
    /// Empty subclass used to check that GetGUI matches the exact type and does not return a
    /// GUIMessage subclass for GUIMessage.
    /// </summary>
    public class DerivedMessage : GUIMessage { }

    [Fact]
    public void GUIManager_GetGUIMatchesTheExactTypeAndHideAllHides()
    {
        var derived = Win<DerivedMessage>(m => { m.m_button = Btn(m); });
        var message = Win<GUIMessage>(m => { m.m_button = Btn(m); });
        var gui = GUIManager.Instance;
        Assert.Same(message, gui.GetGUI<GUIMessage>());
        Assert.Same(derived, gui.GetGUI<DerivedMessage>());
        // No window here is exactly of type UIWindow or GUIChoix, so both lookups return null.
        Assert.Null(gui.GetGUI<UIWindow>());
        Assert.Null(gui.GetGUI<GUIChoix>());
        message.Show(); derived.Show();
        gui.HideAll();
        Assert.False(On(message) || On(derived));
    }

    [Fact]
    public void GUIManager_PointerOverUiRefreshedOnlyWhileOver()
    {
        Image button = null, ignored = null;
        InputField field = null;
        Host.Build(() =>
        {
            button = Btn(Canvas()).image;
            ignored = Btn(Canvas()).image;
            // The Ignore Raycast layer is what sets IsIgnoringRaycast when the pointer is over
            // this image.
            ignored.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
            foreach (Image i in new[] { button, ignored }) i.rectTransform.sizeDelta = new Vector2(50, 50);
            // Moves the ignored image to x 300, so the pointer at x 310 lands on it and not on the
            // button near the origin.
            ignored.transform.position = new Vector3(300, 0);
            field = Game.Ui("Field", Canvas(), typeof(Image), typeof(InputField)).GetComponent<InputField>();
        });
        Host.mousePosition = new Vector3(10, -10);
        Host.Frame();
        Assert.Same(button.gameObject, GUIManager.RaycastPointer.gameObject);
        Assert.True(GUIManager.IsOverUI && !GUIManager.IsIgnoringRaycast);
        Host.mousePosition = new Vector3(310, 0);
        Host.Frame();
        Assert.True(GUIManager.IsIgnoringRaycast);
        Host.mousePosition = new Vector3(600, 500);
        Host.Frame();
        // The pointer at (600, 500) is over nothing, yet RaycastPointer still holds the ignored
        // image, so it is refreshed only while the pointer is over UI.
        Assert.Same(ignored.gameObject, GUIManager.RaycastPointer.gameObject);
        Assert.False(GUIManager.IsSelectedInput);
        Click(field);
        // Only a click on the InputField sets IsSelectedInput.
        Assert.True(GUIManager.IsSelectedInput);
    }
}

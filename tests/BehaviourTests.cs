/*
 * Covers UI and scene behaviours and the file and hashtable data classes. Keyboard, touch and
 * pointer input go in through Host (SetKey, touches, PointerClick), and each test reads the
 * outcome after Host.Frame or RunFor advances time. The helpers build an EventSystem, sprites and
 * positioned buttons. Play wraps a StateMachineBehaviour in a one-state animator controller so its
 * enter, update and exit run under simulated time. The later tests call data classes such as
 * ExternFile, IFile and HashtableSerializable directly, with no frames involved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using HighlightingSystem;
using Prime31;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class BehaviourTests : EngineTest
{
    /// <summary>
    /// Sel reads EventSystem.current, so each navigation test creates this system before selecting
    /// anything.
    /// </summary>
    static EventSystem ES() { return new GameObject("ES").AddComponent<EventSystem>(); }
    static GameObject Sel() { return EventSystem.current.currentSelectedGameObject; }
    /// <summary>
    /// The sprite covers the whole w by h texture, so its size sets the aspect the layout helpers
    /// read: 200 by 100 gives 2.
    /// </summary>
    static Sprite Spr(int w, int h) { return Sprite.Create(new Texture2D(w, h), new Rect(0, 0, w, h), Vector2.zero); }
    /// <summary>
    /// x is fixed at 100 and only y varies, so Column's buttons form one vertical line at y 300,
    /// 200 and 100; navigation order follows these positions.
    /// </summary>
    static Button Btn(string name, float y = 0)
    {
        var b = Game.Ui(name, null, typeof(Image), typeof(Button)).GetComponent<Button>();
        b.transform.position = new Vector3(100, y, 0);
        return b;
    }

    static GameObject Press(KeyCode key, bool shift = false)
    {
        // Shift is set before the key and is left as given afterwards; each Press sets it again.
        Host.SetKey(KeyCode.LeftShift, shift);
        // The key is down for exactly one frame, then released, so each call is one press.
        Host.SetKey(key, true); Host.Frame(); Host.SetKey(key, false);
        return Sel();
    }

    static Button[] Column()
    {
        ES();
        // Tab is the only key the KeyBehaviour listens to; the column starts with Top selected.
        new GameObject("Keys").AddComponent<KeyBehaviour>().keyCodes = new List<KeyCode> { KeyCode.Tab };
        var b = new[] { Btn("Top", 300), Btn("Mid", 200), Btn("Bottom", 100) };
        EventSystem.current.SetSelectedGameObject(b[0].gameObject);
        return b;
    }

    [Fact]
    public void TabSelectsTheNextControlDown()
    {
        Button[] b = Column();
        Assert.Same(b[1].gameObject, Press(KeyCode.Tab));
    }

    [Fact]
    public void TabWrapsAtTheEndsAndShiftGoesUp()
    {
        Button[] b = Column();
        // From Top, shift-Tab wraps to Bottom and then moves up to Mid. Tab then goes from Mid to
        // Bottom, and from Bottom wraps to Top.
        Assert.Same(b[2].gameObject, Press(KeyCode.Tab, true));
        Assert.Same(b[1].gameObject, Press(KeyCode.Tab, true));
        Press(KeyCode.Tab);
        Assert.Same(b[0].gameObject, Press(KeyCode.Tab));
    }

    [Fact]
    public void SelectUIOnEnableSelectsAfterEachEnable()
    {
        ES();
        Button b = Btn("B");
        int n = 0;
        b.gameObject.AddComponent<SelectUIOnEnable>().selectEvent.AddListener(() => n++);
        Host.Frame();
        Assert.Same(b.gameObject, Sel());
        // Only that the event fired is checked, not how often.
        Assert.True(n > 0);
        int first = n;
        // Selection is cleared before the re-enable so the check shows the component selected
        // again, not a leftover selection.
        EventSystem.current.SetSelectedGameObject(null);
        b.gameObject.SetActive(false); b.gameObject.SetActive(true); Host.Frame();
        Assert.Same(b.gameObject, Sel());
        Assert.True(n > first);
    }

    [Fact]
    public void UICheckSelectPutsSelectionBackFromDisabledControl()
    {
        ES();
        new GameObject("Check").AddComponent<UICheckSelect>();
        Button a = Btn("A"), off = Btn("Off");
        off.interactable = false;
        EventSystem.current.SetSelectedGameObject(a.gameObject); Host.Frame();
        // Selecting a non-interactable button is undone on the next frame, and the last valid
        // selection, A, comes back.
        EventSystem.current.SetSelectedGameObject(off.gameObject); Host.Frame();
        Assert.Same(a.gameObject, Sel());
    }

    [Fact]
    public void DoubleButtonTellsOneClickFromTwoWithin200ms()
    {
        var b = Game.Ui("D", null, typeof(Image)).AddComponent<UIDoubleButton>();
        string log = "";
        b.onClick.AddListener(() => log += "1");
        b.onDoubleClick.AddListener(() => log += "2");
        // A single click is not reported within 0.1 s, because a second click could still follow.
        // By 0.3 s it has been reported as "1".
        Host.PointerClick(b.gameObject); Host.RunFor(0.1f);
        Assert.Equal("", log);
        Host.RunFor(0.2f);
        // Two clicks 0.15 s apart report only "2", with no single-click "1", so the log ends as
        // "12".
        Host.PointerClick(b.gameObject); Host.RunFor(0.15f); Host.PointerClick(b.gameObject); Host.RunFor(0.5f);
        Assert.Equal("12", log);
    }

    [Fact]
    public void ButtonOnOffShowsTheSpriteOfItsState()
    {
        var t = Btn("T").gameObject.AddComponent<UIButtonOnOff>();
        t.On = Spr(1, 1); t.Off = Spr(2, 2);
        // The sprite follows isOn after a frame, and Invert flips it to the Off sprite.
        t.isOn = true; Host.Frame();
        Assert.Same(t.On, t.GetComponent<Image>().sprite);
        t.Invert(); Host.Frame();
        Assert.Same(t.Off, t.GetComponent<Image>().sprite);
    }

    [Fact]
    public void OnOffFiresTheEventOfItsState()
    {
        string log = "";
        // The listeners are added inside Host.Build, before the component's own start-up. The
        // expected log holds four marks for the three calls below.
        Host.Build(() =>
        {
            var u = new GameObject("O").AddComponent<UIOnOff>();
            u.OnEvent.AddListener(() => log += "+");
            u.OffEvent.AddListener(() => log += "-");
        });
        var o = UnityEngine.Object.FindObjectOfType<UIOnOff>();
        o.Invert(); o.SetState(false); o.SetState(true);
        Assert.Equal("-+-+", log);
    }

    [Fact]
    public void ScaleOnHoverScalesWhilePointerIsOver()
    {
        var go = Game.Ui("H", null, typeof(Image), typeof(EventTrigger));
        go.AddComponent<UIScaleOnHover>();
        // The frame lets the component set up on the EventTrigger before the pointer events
        // arrive.
        Host.Frame(); Host.PointerEnter(go);
        Assert.Equal(new Vector3(1.1f, 1.1f, 1.1f), go.transform.localScale);
        Host.PointerExit(go);
        Assert.Equal(Vector3.one, go.transform.localScale);
    }

    static void Touch(TouchPhase phase, Vector2 p, Vector2 d)
    {
        // The host's touch list is replaced with this single touch for the frame.
        Host.touches.Clear();
        Host.touches.Add(new Touch { phase = phase, position = p, deltaPosition = d });
        Host.Frame();
    }

    static List<SwipeDirection> Swipe(float cmX, float cmY, int moves)
    {
        var got = new List<SwipeDirection>();
        new GameObject("Swipe").AddComponent<TLKSwipeDetector>().onSwipeDeteced += got.Add;
        // Distances are given in centimetres and converted with the detector's pixels-per-cm. For
        // example, Swipe(0, 0.8f, 5) moves 0.8 cm up on each of five frames, 4 cm in all.
        float ppc = TouchKitLite.instance.screenPixelsPerCm;
        var p = new Vector2(500, 500); var d = new Vector2(cmX, cmY) * ppc;
        Touch(TouchPhase.Began, p, Vector2.zero);
        for (int i = 0; i < moves; i++) Touch(TouchPhase.Moved, p += d, d);
        return got;
    }

    [Fact]
    public void SwipeReportedOnceWithItsDirection()
    {
        Assert.Equal(new[] { SwipeDirection.Up }, Swipe(0, 0.8f, 5));
        Host.Reset();
        // With x at -0.8 cm and y at 0.1 cm per move, the horizontal motion dominates and the
        // swipe is reported as Left.
        Assert.Equal(new[] { SwipeDirection.Left }, Swipe(-0.8f, 0.1f, 5));
    }

    [Fact]
    public void ShortOrSlowSwipeIsNoSwipe()
    {
        // Three moves of 0.6 cm (1.8 cm in all) are too short.
        Assert.Empty(Swipe(0.6f, 0, 3));
        Host.Reset();
        // With 0.2 s per frame, three moves of 0.8 cm take 0.6 s of game time and are too slow to
        // count.
        Host.frameTime = 0.2f;
        Assert.Empty(Swipe(0.8f, 0, 3));
    }

    [Fact]
    public void UIHighlighterBlinksUntilStopped()
    {
        UIHighlighter h = null; Image img = null;
        Host.Build(() =>
        {
            var go = Game.Ui("U", null);
            img = Game.Ui("I", go.transform, typeof(Image)).GetComponent<Image>();
            h = go.AddComponent<UIHighlighter>();
        });
        // After Init and one frame the image is green. A second later its red channel is above
        // 0.9, and Stop restores white immediately.
        h.Init(); Host.Frame();
        Assert.True(img.color.r < 0.1f && img.color.g > 0.9f);
        Host.RunFor(1f);
        Assert.True(img.color.r > 0.9f);
        h.Stop();
        Assert.Equal(Color.white, img.color);
    }

    [Fact]
    public void AnimationEventsCalledByName()
    {
        Game.PlayMission(MissionScript.GameMode.Mission);
        // AffichORImage and AffichHabilitationImage load their sprites from OperationUI/, so both
        // are registered under the names they are checked by.
        foreach (string n in new[] { "OR", "Titre habilitation" }) { Sprite s = Spr(4, 4); s.name = n; Host.RegisterAsset("OperationUI/" + n, s); }
        GameObject w = Game.World.gameObject;
        w.AddComponent<EventManagerScript>();
        var cam = new GameObject("Camera_Voiture_Coffre", typeof(Camera));
        Game.Cameras.AddCamera(cam.GetComponent<Camera>());
        var key = GameObject.Find("3D/vehicule/cle").AddComponent<Highlighter>();
        key.FlashingOn(Color.red, Color.white, 1);
        // Each name reaches EventManagerScript through SendMessage, the same way animation events
        // call it. The asserts below check one effect per message.
        foreach (string e in new[] { "ActiveVATMorph", "AffichCameraCoffre", "StopMeeCle", "AffichORImage" }) w.SendMessage(e);
        Assert.True(Game.World.GetBool("Servante_VAT_Morph"));
        Assert.True(cam.activeSelf);
        Assert.False(key.flashing);
        Assert.True(Game.PopUp.PopUpImage.activeSelf);
        Assert.Equal("OR", Game.PopUp.PopUpImage_Image.sprite.name);
        // A second image message replaces the sprite, and StopAffichPopUpImage hides the image and
        // closes the popup.
        w.SendMessage("AffichHabilitationImage");
        Assert.Equal("Titre habilitation", Game.PopUp.PopUpImage_Image.sprite.name);
        w.SendMessage("StopAffichPopUpImage");
        Assert.False(Game.PopUp.PopUpImage.activeSelf);
        Assert.Equal(UIWindow.WindowState.Close, Game.PopUp.windowState);
        Assert.Empty(Errors());
    }

    static Animator Play(StateMachineBehaviour b, float length, params string[] parameters)
    {
        var c = new RuntimeAnimatorController();
        // The controller gets every listed parameter and one state, S, entered when "go" is true
        // and lasting `length` seconds with the behaviour attached. Callers must list "go".
        foreach (string p in parameters) c.parameters.Add(new AnimatorControllerParameter { name = p });
        c.states.Add(new AnimatorState { name = "S", parameter = "go", length = length, behaviours = { b } });
        var a = new GameObject("Anim").AddComponent<Animator>();
        a.runtimeAnimatorController = c;
        // The frame after setting "go" enters the state, so the behaviour's enter has run when
        // Play returns.
        a.SetBool("go", true);
        Host.Frame();
        return a;
    }

    static StopRaycastObj Blocker() { return GUIManager.Instance.GetGUI<StopRaycastObj>(); }

    [Fact]
    public void AnimationControlStateRunsItsEffectsThenEnds()
    {
        Game.PlayMission(MissionScript.GameMode.Mission);
        var cam = new GameObject("Camera_Voiture_Coffre", typeof(Camera));
        Game.Cameras.AddCamera(cam.GetComponent<Camera>());
        int ended = 0;
        UnityEngine.Events.UnityAction onEnd = () => ended++;
        // AnimationIsEnding is a static event, so the listener is removed again once the end has
        // been counted, so that it does not stay subscribed.
        ActionCYRAVIK.AnimationIsEnding.AddListener(onEnd);
        var ac = ScriptableObject.CreateInstance<AnimationControl>();
        ac.Duration = 2; ac.m_cameraUse = cam.name; ac.m_morpherParameterName = "morph"; ac.m_objectToSwitchToAvatar = "cle";
        GameObject keyInCar = GameObject.Find("3D/vehicule/cle");
        // Duration 2 over a 1-second state gives speed 1/2 = 0.5, stretching the state to two
        // seconds.
        Animator a = Play(ac, 1, "go", "morph", "other");
        Assert.Equal(UIWindow.WindowState.Open, Blocker().windowState);
        Assert.Equal(0.5f, a.speed);
        Assert.True(a.GetBool("morph") && cam.activeSelf && !keyInCar.activeSelf);
        // At 1.6 s the key has moved to the player's "cle" child, but the end has not fired yet.
        Host.RunFor(1.6f);
        Assert.True(GameObject.Find("mario(Clone)/cle") != null);
        Assert.Equal(0, ended);
        // By 2.1 s the end has fired once: the blocker has closed and the morph bool and the
        // camera are off again.
        Host.RunFor(0.5f);
        ActionCYRAVIK.AnimationIsEnding.RemoveListener(onEnd);
        Assert.Equal(1, ended);
        Assert.Equal(UIWindow.WindowState.Close, Blocker().windowState);
        Assert.False(a.GetBool("morph") || cam.activeSelf);
        GameObject held = GameObject.Find("mario(Clone)/cle");
        // Replaying with the held key hidden and the car key shown checks that the switch to the
        // avatar happens again on a second run.
        held.SetActive(false);
        keyInCar.SetActive(true);
        a.SetBool("go", true);
        Host.RunFor(1.6f);
        Assert.True(held.activeSelf);
        Assert.Empty(Errors());
    }

    [Fact]
    public void StopRaycastBlocksWhileItsStatePlaysAndChallengeKeepsTheBlocker()
    {
        Game.Start(); Host.Frame();
        // A 0.5 s StopRaycast state shows the blocker and hides it once the state ends.
        Play(ScriptableObject.CreateInstance<StopRaycast>(), 0.5f, "go");
        Assert.True(Blocker().gameObject.activeSelf);
        Host.RunFor(0.6f);
        Assert.False(Blocker().gameObject.activeSelf);
        new GameObject("Animations").AddComponent<ContentAnimationManager>();
        // In Challenge mode, with a ContentAnimationManager present, the blocker stays active
        // after the AnimationControl state ends.
        MissionScript.Instance.m_ActualMode = MissionScript.GameMode.Challenge;
        Play(ScriptableObject.CreateInstance<AnimationControl>(), 0.5f, "go");
        Host.RunFor(0.6f);
        Assert.True(Blocker().gameObject.activeSelf);
    }

    [Fact]
    public void LayoutHelpersSizeFromTheirGraphic()
    {
        Image ratio = null; LayoutElement copy = null, square = null, pop = null;
        Host.Build(() =>
        {
            ratio = Game.Ui("Ratio", null, typeof(Image)).GetComponent<Image>();
            ratio.sprite = Spr(200, 100);
            ratio.gameObject.AddComponent<AspectRatioEditor>();
            var l = Game.Ui("Copy", null, typeof(Image));
            ((RectTransform)l.transform).sizeDelta = new Vector2(30, 40);
            copy = l.AddComponent<LayoutAspectFiter>().GetComponent<LayoutElement>();
            var s = Game.Ui("Square", null);
            ((RectTransform)s.transform).sizeDelta = new Vector2(10, 50);
            square = s.AddComponent<UIPreferedSizeToHeight>().GetComponent<LayoutElement>();
            var p = Game.Ui("Pop", null, typeof(Image), typeof(LayoutElement));
            p.transform.position = new Vector3(0, 400, 0);
            p.GetComponent<Image>().sprite = Spr(10, 1000);
            p.AddComponent<PopUpImageAutoSize>().ButtonHeight = 60;
            pop = p.GetComponent<LayoutElement>();
        });
        Host.Frame();
        // AspectRatioEditor takes the ratio from the sprite: 200 / 100 = 2.
        Assert.Equal(2f, ratio.GetComponent<AspectRatioFitter>().aspectRatio);
        Assert.Equal(new Vector2(30, 40), new Vector2(copy.preferredWidth, copy.preferredHeight));
        // UIPreferedSizeToHeight sets the preferred width to the rect's height of 50, then removes
        // itself after the frame.
        Assert.Equal(50, square.preferredWidth);
        Assert.Null(square.GetComponent<UIPreferedSizeToHeight>());
        // The expected 740 comes from the image at y 400, its 10 by 1000 sprite and ButtonHeight
        // 60.
        Assert.Equal(740, pop.preferredHeight);
    }

    [Fact]
    public void TruncatedTextEndsWithOutTextAndFits()
    {
        Text t = Game.Label("T", null);
        ((RectTransform)t.transform).sizeDelta = new Vector2(100, 20);
        t.text = "abc";
        t.gameObject.AddComponent<TruncateText>().outText = "...";
        Host.Frame();
        // Text that already fits is left unchanged.
        Assert.Equal("abc", t.text);
        t.text = "abcdefghijklmnopqrstuvwxyz"; Host.Frame();
        Assert.EndsWith("...", t.text);
        // xUnit's StartsWith takes the expected start first, so this checks that the alphabet
        // begins with the kept part of the text, without the "...".
        Assert.StartsWith(t.text.Substring(0, t.text.Length - 3), "abcdefghijklmnopqrstuvwxyz");
        Assert.True(t.preferredWidth <= 100);
    }

    [Fact]
    public void EffectDestroysItselfAfterItsDurationAndUnclickableBlocksWhileEnabled()
    {
        var fx = new GameObject("Fx");
        fx.AddComponent<AutoDestroyEffect>().particle = fx.AddComponent<ParticleSystem>();
        fx.GetComponent<ParticleSystem>().duration = 1;
        // The effect lives for the particle duration of 1 s: still present at 0.9 s and destroyed
        // by 1.1 s. Unity's bool conversion treats a destroyed object as false.
        Host.RunFor(0.9f);
        Assert.True(fx);
        Host.RunFor(0.2f);
        Assert.False(fx);

        var obj = new GameObject("Obj", typeof(BoxCollider)) { layer = 9 };
        var hl = obj.AddComponent<Highlighter>();
        var u = new GameObject("U");
        u.SetActive(false);
        u.AddComponent<UnclickableObjectOnEnable>().m_Object = obj;
        u.SetActive(true);
        // While enabled, the component disables the target's collider and highlighter and puts it
        // on layer 0.
        Assert.True(!obj.GetComponent<Collider>().enabled && obj.layer == 0 && !hl.enabled);
        u.SetActive(false);
        // Disabling it turns the collider and highlighter back on and sets layer 17, not the
        // object's earlier layer 9.
        Assert.True(obj.GetComponent<Collider>().enabled && obj.layer == 17 && hl.enabled);
    }

    [Fact]
    public void ActivityAndOperationRowsShowTheirStatus()
    {
        var row = Game.Ui("Row", null).AddComponent<UIPopUpActivity>();
        row.Name = Game.Label("Name", row.transform);
        row.StatusImg = Game.Ui("Status", row.transform, typeof(Image)).GetComponent<Image>();
        row.ValidSprite = Spr(1, 1); row.UnvalidSprite = Spr(1, 1);
        // The row's name comes from the activity; Valid shows ValidSprite and Erreur shows
        // UnvalidSprite.
        row.Init(new VEVHActivity { m_activityName = "Act", m_status = VEVHActivity.Status.Valid });
        Assert.Equal("Act", row.Name.text);
        Assert.Same(row.ValidSprite, row.StatusImg.sprite);
        row.Init(new VEVHActivity { m_activityName = "Act", m_status = VEVHActivity.Status.Erreur });
        Assert.Same(row.UnvalidSprite, row.StatusImg.sprite);

        var op = Game.Ui("Op", null).AddComponent<UIOperationProgress>();
        op.Name = Game.Label("Name", op.transform);
        op.StatusImg = Game.Ui("Status", op.transform, typeof(Image)).GetComponent<Image>();
        op.C_NonCommence = Color.gray; op.C_Erreur = Color.red; op.C_Validé = Color.green;
        // The operation row colours its status image by status: Erreur red, Valid green.
        op.InitUI("Op1", VEVHActivity.Status.Erreur);
        Assert.Equal("Op1", op.Name.text);
        Assert.Equal(Color.red, op.StatusImg.color);
        op.InitUI("Op1", VEVHActivity.Status.Valid);
        Assert.Equal(Color.green, op.StatusImg.color);
    }

    static JSON Json(params object[] kv)
    {
        var j = new JSON();
        // The arguments alternate key, value; each key is cast to string and its value stored as
        // given.
        for (int i = 0; i < kv.Length; i += 2) j.fields[(string)kv[i]] = kv[i + 1];
        return j;
    }

    [Fact]
    public void ExternFileFromRepositoryJson()
    {
        ExternFile f = ExternFile.FromJSON(Json("url", "http://srv/moodle/local/plugin_miles/repository/docs/a.png", "filename", "a.png",
            "timecreated", 86400L, "timemodified", 172800L, "creator", "bob"));
        // path is the part of the URL after repository/, and localPath puts the same path under a
        // local extern folder.
        Assert.Equal("docs/a.png", f.path);
        Assert.EndsWith("moodleExtern/docs/a.png", f.localPath);
        Assert.Equal(IFile.DataType.Texture2D, f.dataType);
        Assert.Equal(IFile.FileType.Fichier, f.type);
        // Times are Unix seconds: timemodified 172800 is two days, so 1970-01-03.
        Assert.Equal(new DateTime(1970, 1, 3), f.dateModified);
        Assert.Equal("bob", f.creator);
        // The file type follows the name's extension: .apk gives APK, and a .png file is a plain
        // file with Texture2D data.
        Assert.Equal(IFile.FileType.APK, new IFile("u", "g.apk", "", "", IFile.DataType.Other).type);
        // "A.PNG" gives Other, so extension matching is case-sensitive.
        Assert.Equal(IFile.DataType.Other, IFile.GetDataType("A.PNG"));
    }

    [Fact]
    public void ExternFileToJsonAndBackIsEqual()
    {
        var f = new ExternFile("http://srv/x.wav", "x.wav", "docs/x.wav", "bob", new DateTime(2020, 1, 2, 3, 4, 5), new DateTime(2021, 1, 1));
        ExternFile back = ExternFile.FromJSON(f.ToJSON());
        // The JSON round trip keeps ==, equality and hash code, so the HashSet keeps only one of
        // the two.
        Assert.True(back == f);
        Assert.Single(new HashSet<IFile> { f, back });
        // A base IFile with the same fields is not equal to the ExternFile.
        Assert.False(f.Equals(new IFile(f.url, f.fileName, f.path, f.localPath, f.dataType)));
        Assert.Equal(IFile.DataType.AudioClip, back.dataType);
        // Changing the modified date breaks equality, so dateModified is part of it.
        back.UpdateDateModified(new DateTime(2022, 1, 1));
        Assert.True(back != f);
    }

    [Fact]
    public void HashtableKeepsItsPairsAcrossSerializeCallbacks()
    {
        var h = new HashtableSerializable(new Hashtable { { 1, "a" }, { "k", 7 } });
        // Calling OnBeforeSerialize twice must not duplicate the stored pairs. After Clear,
        // OnAfterDeserialize rebuilds exactly two.
        h.OnBeforeSerialize(); h.OnBeforeSerialize();
        h.Clear();
        h.OnAfterDeserialize();
        Assert.Equal(2, h.Count);
        // Keys and values come back as strings: the int key 1 becomes "1" and the value 7 becomes
        // "7".
        Assert.Equal("a", h["1"]);
        Assert.Equal("7", h["k"]);
    }
}

/*
 * Tests the start scene's windows on the objects Game builds, driving them through Host clicks,
 * frames and timed runs. Most tests call StartScene, which builds the scene, loads the French
 * texts and gives MissionScript a current activity; the camera test instead plays a mission so a
 * player and cameras exist. Nav reads the active flags of Previous, Next, End, Yes and No in that
 * order, and B turns a string such as "01000" into those flags, so expected button states read as
 * one row. Pop-up checks go through the static P, the pop-up of the latest build.
 */
using System.Collections.Generic;
using System.Linq;
using RadialMenu;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The start scene's windows (E1, E10, E14 to E16): pop-up, object menu, review strip, overlays.</summary>
public class WindowPopUpTests : EngineTest
{
    static PopUpScript P { get { return Game.PopUp; } }
    static void Click(GameObject go) { Host.PointerClick(go); }
    static bool[] Shown(params GameObject[] gos) { return gos.Select(g => g.activeSelf).ToArray(); }
    static bool[] Nav { get { return Shown(P.PreviousButton, P.NextButton, P.EndButton, P.YesButton, P.NoButton); } }
    static bool[] B(string on) { return on.Select(c => c == '1').ToArray(); }
    static List<string> L(params string[] s) { return s.ToList(); }

    /// <summary>
    /// One pop-up page: the avatar to show and the text ids its pages step through.
    /// </summary>
    static Content Page(string avatar, params string[] ids)
    {
        return new Content { m_uiContent = new Content.PopupUITextContent { AvatarUiName = avatar, XmlTextIds = L(ids) } };
    }

    void StartScene()
    {
        Game.Start();
        // The texts are added under "fr", the language EngineTest sets, and one frame runs before
        // the managers are used.
        TextManager.AddXml("texts", Resources.Load<TextAsset>("fr/texts").text, "fr");
        Host.Frame();
        MissionScript.Instance.ActualActivity = new VEVHActivity();
    }

    [Fact]
    public void PopUp_StepContentPagesEndAdvancesAndRaisesClose()
    {
        StartScene();
        var closed = new List<string>();
        ActionCYRAVIK.closePopup.AddListener(closed.Add);
        bool done = false;
        // Two contents: the first with two text pages for the Expert avatar, the second with one
        // page and no avatar.
        var step = new StepContent { StartingContentList = new List<Content> { Page("Expert", "mission_intro_1", "mission_intro_2"), Page("", "mission_end") } };
        step.StartingStep(() => done = true);
        Assert.True(P.gameObject.activeSelf && P.m_avatarUI[1].activeSelf);
        Assert.Equal(TextManager.GetText("mission_intro_1"), P.m_PopUpText.text);
        // On the first of two pages only Next shows; on the last, Previous and End.
        Assert.Equal(B("01000"), Nav);
        Click(P.NextButton);
        Assert.Equal("Suivez les tâches dans l'ordre.\nBonne chance !", P.m_PopUpText.text);
        Assert.Equal(B("10100"), Nav);
        Click(P.PreviousButton);
        Assert.Equal(B("01000"), Nav);
        // EndPopUp moves on to the second content without finishing the step, so the callback has
        // not run yet.
        Game.EndPopUp();
        Assert.Equal("Mission terminée.", P.m_PopUpText.text);
        Assert.False(done);
        var coffre = new GameObject("coffre");
        coffre.SetActive(false);
        // An inactive trunk object is attached so the close event can report its name.
        P.SetObjet(coffre.AddComponent<GameObjectAction>());
        Click(P.EndButton);
        // End on the last page runs the callback, hides the pop-up and clears its text, and
        // closePopup is raised with "UI" then the object's name.
        Assert.True(done && !P.gameObject.activeSelf && P.m_PopUpText.text == "");
        Assert.Equal(L("UI", "coffre"), closed);
        // closePopup is static and would keep the listener beyond this test.
        ActionCYRAVIK.closePopup.RemoveListener(closed.Add);
        Assert.Empty(Errors());
    }

    [Fact]
    public void PopUp_PassButtonsOnlyOnTheLastPage()
    {
        StartScene();
        GUIManager.Instance.SetPopUpPassControlText(L("pass_text", "mission_end"));
        Assert.Equal(B("01000"), Nav);
        Click(P.NextButton);
        // The pass buttons Yes and No appear only on the last page, next to Previous; going back
        // brings Next alone again.
        Assert.Equal(B("10011"), Nav);
        Click(P.PreviousButton);
        Assert.Equal(B("01000"), Nav);
        Click(P.NextButton);
        // No hides the pop-up and the Yes button, while Previous keeps its active flag.
        Click(P.NoButton);
        Assert.Equal(B("100"), Shown(P.PreviousButton, P.YesButton, P.gameObject));
        GUIManager.Instance.SetPopUpPassControlText(L("pass_text"));
        Assert.Equal(TextManager.GetText("pass_text"), P.m_PopUpText.text);
        // A single pass page shows Yes and No with no navigation; an ordinary text afterwards
        // shows End only.
        Assert.Equal(B("00011"), Nav);
        Click(P.NoButton);
        GUIManager.Instance.SetPopUpText(L("mission_end"));
        Assert.Equal(B("00100"), Nav);
        Assert.Empty(Errors());
    }

    [Fact]
    public void PopUp_ConfirmCallsBackOnlyOnOkAndInfoOnItsButton()
    {
        StartScene();
        // The pop-up Game builds has no confirm or info buttons, so the test adds its own, bound
        // to popupConfirm with true or false and to popupInfo.
        var ok = Game.Button("Ok", P.PopUpConfirm.transform, () => P.popupConfirm(true)).gameObject;
        var cancel = Game.Button("Cancel", P.PopUpConfirm.transform, () => P.popupConfirm(false)).gameObject;
        var infoOk = Game.Button("Ok", P.PopUpInfo.transform, P.popupInfo).gameObject;
        int calls = 0;
        P.popupConfirm("Supprimer ?", () => calls++);
        Assert.Equal("Supprimer ?", P.confirmtext.text);
        Assert.Equal(B("110"), Shown(P.gameObject, P.PopUpConfirm, P.PopUpText));
        // Cancel hides the pop-up without running the callback; Ok runs it exactly once.
        Click(cancel);
        Assert.False(calls > 0 || P.gameObject.activeSelf);
        P.popupConfirm("Supprimer ?", () => calls++);
        Click(ok);
        Assert.Equal(1, calls);
        GUIManager.Instance.SetPopUpText(L("mission_end"));
        Assert.Equal(B("100"), Shown(P.PopUpText, P.PopUpConfirm, P.PopUpInfo));
        // The info panel replaces the text; its button adds 10, giving 1 + 10 = 11, and hides both
        // panel and pop-up.
        P.popupInfo("Choisissez", () => calls += 10);
        Assert.Equal(B("001"), Shown(P.PopUpText, P.PopUpConfirm, P.PopUpInfo));
        Click(infoOk);
        Assert.Equal(11, calls);
        Assert.Equal(B("00"), Shown(P.gameObject, P.PopUpInfo));
    }

    [Fact]
    public void PopUp_ActivityRowsAvatarAndTimedImage()
    {
        StartScene();
        MissionScript.Instance.ActualOperation = new VEVHOperation { m_OperationActivities = new List<VEVHActivity>() };
        // The second call replaces the first call's rows, and a second avatar call leaves only
        // that avatar shown, as checked after a frame.
        P.SetPopUpUIList(L("t"), true, L("Ouvrir", "Fermer"));
        P.SetPopUpUIList(L("t"), true, L("Lire"));
        P.ActuAvatarUI("Coach");
        P.ActuAvatarUI("Expert");
        Host.Frame();
        Assert.Equal(L("Lire"), P.PopUpActivitiesContent.GetComponentsInChildren<UIPopUpActivity>().Select(r => r.Name.text));
        Assert.Equal(new[] { "Expert" }, P.m_avatarUI.Where(a => a.activeSelf).Select(a => a.name));
        var sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
        Host.RegisterAsset("OperationUI/OR", sprite);
        P.Hide();
        // For the two seconds given, the image replaces the text and avatar; after 2.1 seconds the
        // text returns, but the avatar stays hidden.
        P.ShowPopUpImage("OperationUI/OR", 2f);
        Assert.Same(sprite, P.PopUpImage_Image.sprite);
        Assert.Equal(B("1100"), Shown(P.gameObject, P.PopUpImage, P.PopUpText, P.PopUpAvatar));
        Host.RunFor(2.1f);
        Assert.Equal(B("1010"), Shown(P.gameObject, P.PopUpImage, P.PopUpText, P.PopUpAvatar));
        // A duration of 0 sets no end time, so the image is still up after 3 seconds until
        // StopImage hides it and the pop-up, restoring text and avatar.
        P.ShowPopUpImage("OperationUI/OR", 0f);
        Host.RunFor(3f);
        Assert.True(P.PopUpImage.activeSelf);
        P.StopImage();
        Assert.Equal(B("0011"), Shown(P.gameObject, P.PopUpImage, P.PopUpText, P.PopUpAvatar));
        Assert.Empty(Errors());
    }

    /// <summary>
    /// Each DataButton records its own name when run, so the list shows which actions ran and in
    /// what order.
    /// </summary>
    static List<IData> Buttons(List<string> ran, params string[] names) { return names.Select(n => (IData)new DataButton(n, () => ran.Add(n))).ToList(); }
    static GameObject Labelled(string text) { return Game.Menu.ResponseTextList.First(b => b.GetComponent<Text>().text == text).gameObject; }

    [Fact]
    public void ObjectMenu_ShownAtTheObjectKeptOnScreenAndAButtonHidesItThenActs()
    {
        StartScene();
        // Menu labels come from the text keys, so "ouvrir" shows as "Ouvrir"; the proposition is
        // split after "avec" onto a second line.
        TextManager.AddXml("menu", "<texts><text key='ouvrir' str='Ouvrir'/><text key='fermer' str='Fermer'/></texts>", "fr");
        var m = Game.Menu;
        ((RectTransform)m.transform).sizeDelta = new Vector2(200, 100);
        // The Quit button sits 50 left of the menu's centre, and SetPosition places that button,
        // not the centre, at (300, 300).
        m.QuitBtnRectTransform.localPosition = new Vector3(-50, 0);
        var ran = new List<string>();
        m.SetMenu(Buttons(ran, "ouvrir", "fermer"), "Que faire avec la clé ?");
        m.Show();
        m.SetPosition(new Vector2(300, 300));
        Host.Frame();
        Assert.True(m.gameObject.activeSelf && m.GetComponent<Animator>().GetBool("Open"));
        Assert.Equal("Que faire avec\n la clé ?", m.PropositionText.text);
        Assert.Equal(new Vector3(300, 300), m.QuitBtnRectTransform.position);
        m.SetPosition(new Vector2(1275, 5));
        Host.Frame();
        // Near the bottom-right corner the 200 by 100 menu is held half its size inside the edges:
        // 1280 - 100 = 1180 and 50.
        Assert.Equal(new Vector3(1180, 50), m.transform.position);
        // A response click runs its action, hides the menu and all response buttons, and clears
        // the proposition.
        Click(Labelled("Fermer"));
        Assert.Equal(L("fermer"), ran);
        Assert.False(m.gameObject.activeSelf || m.ResponseTextList.Any(b => b.gameObject.activeSelf));
        Assert.Equal("", m.PropositionText.text);
        m.Show();
        Host.Frame();
        // Quit does not hide the menu at once; it reaches Close only after a second of animation.
        Click(m.QuitBtnRectTransform.gameObject);
        Assert.True(m.gameObject.activeSelf);
        Host.RunFor(1f);
        Assert.Equal(UIWindow.WindowState.Close, m.windowState);
        Assert.Empty(Errors());
    }

    [Fact]
    public void ObjectMenu_OneResponseGoesOnTheSecondButtonAndSubmenusOpen()
    {
        StartScene();
        TextManager.AddXml("menu", "<texts><text key='outils' str='Boite a outils'/><text key='cle' str='Clé'/></texts>", "fr");
        var m = Game.Menu;
        var ran = new List<string>();
        m.Show();
        m.Hide();
        // The menu is shown and hidden once before SetMenu; the nine-character proposition keeps
        // one line.
        m.SetMenu(new List<IData> { new DataMenu("outils", Buttons(ran, "cle")) }, "a bcdefgh");
        m.Show();
        Assert.Equal("a bcdefgh", m.PropositionText.text);
        // A single response takes the middle of the three buttons.
        Assert.Equal(B("010"), m.ResponseTextList.Select(b => b.gameObject.activeSelf));
        // A submenu keeps the menu open and shows its own label, split onto two lines, as the
        // proposition.
        Click(Labelled("Boite a outils"));
        Assert.True(m.gameObject.activeSelf);
        Assert.Equal("Boite a\n outils", m.PropositionText.text);
        Click(Labelled("Clé"));
        Assert.Equal(L("cle"), ran);
        Assert.False(m.gameObject.activeSelf);
        Assert.Empty(Errors());
    }

    [Fact]
    public void Review_CellsPerActivityColouredScoreRescaleAndTooltip()
    {
        StartScene();
        // Three activities in two operations under one task; the cells must come out in the same
        // order.
        var acts = new[] { "Ouvrir", "Fermer", "Lire" }.Select(n => new VEVHActivity { m_activityName = n }).ToList();
        var mission = MissionScript.Instance;
        var ops = new[] { acts.Take(2), acts.Skip(2) }.Select(a => new VEVHOperation { m_OperationActivities = a.ToList() });
        mission.MissionTaches = new List<VEVHTache> { new VEVHTache { m_TacheOperation = ops.ToList() } };
        mission.m_scoreMax = 30;
        // A 115-unit-wide screen makes the strip shrink so its scaled background width lies
        // between 60 and 115.
        Host.SetScreenSize(115, 720);
        var r = Game.Review;
        r.Init();
        r.Show();
        var cells = r.ReviewContent.GetComponentsInChildren<UIActivity>(true);
        Assert.Equal(acts, cells.Select(c => c.m_activity));
        Assert.Equal("30", r.ScoreMax.text);
        Host.RunFor(2f);
        Assert.Equal(B("11"), Shown(r.ReviewContent.gameObject, r.ReviewBackgroundContent.gameObject));
        Assert.InRange(((RectTransform)r.ReviewBackgroundContent).sizeDelta.x * r.transform.localScale.x, 60, 115);
        acts[0].m_firstStatus = VEVHActivity.Status.Valid;
        acts[1].m_firstStatus = VEVHActivity.Status.Erreur;
        mission.m_scorePlayer = 10;
        GUIManager.Instance.SetPopUpText(L("mission_end"));
        Click(P.EndButton);
        // Valid shows green, Erreur red, and the unset third activity white; the player score
        // updates once End is clicked on the mission-end pop-up.
        Assert.Equal(new[] { Color.green, Color.red, Color.white }, cells.Select(c => c.GetComponent<Image>().color));
        Assert.Equal("10", r.ScorePlayer.text);
        // Hovering a cell shows its activity's name in the tooltip panel; leaving hides the panel.
        Host.PointerEnter(cells[1].gameObject);
        Assert.True(r.tooltip.transform.parent.gameObject.activeSelf && r.tooltip.text == "Fermer");
        Host.PointerExit(cells[1].gameObject);
        Assert.False(r.tooltip.transform.parent.gameObject.activeSelf);
        // Back at 1280 by 720, the scale returns to 1 within three decimals after a second.
        Host.SetScreenSize(1280, 720);
        Host.RunFor(1f);
        Assert.Equal(1f, r.transform.localScale.x, 3);
        Assert.Empty(Errors());
    }

    [Fact]
    public void StopRaycastObj_CoversTheScreenWhileTheAnimationStateRuns()
    {
        StartScene();
        var overlay = GUIManager.Instance.GetGUI<StopRaycastObj>();
        Assert.False(overlay.gameObject.activeSelf);
        var anim = new GameObject("Porte").AddComponent<Animator>();
        // A single animator state whose StopRaycast behaviour should cover the screen while the
        // state runs; setting its parameter enters it.
        anim.runtimeAnimatorController = new RuntimeAnimatorController { states = { new AnimatorState { name = "Ouverture", parameter = "Ouvrir", behaviours = { ScriptableObject.CreateInstance<StopRaycast>() } } } };
        anim.SetBool("Ouvrir", true);
        Host.Frame();
        Assert.True(overlay.gameObject.activeSelf);
        // After 1.1 seconds the state has ended and the overlay is hidden again.
        Host.RunFor(1.1f);
        Assert.False(overlay.gameObject.activeSelf);
    }

    [Fact]
    public void SpecificCamera_OverlayShownWithTheCameraAndItsButtonEndsTheView()
    {
        // A mission is played so the player character and the camera manager exist.
        Game.PlayMission(MissionScript.GameMode.Mission);
        var cam = new GameObject("Camera_Vue");
        // The camera starts inactive and carries UICameraVisible, which ties the overlay to it.
        cam.SetActive(false);
        cam.AddComponent<Camera>();
        cam.AddComponent<UICameraVisible>();
        var cameras = CameraManager.Instance;
        cameras.AddCamera(cam.GetComponent<Camera>());
        var overlay = GUIManager.Instance.GetGUI<UISpecificCamera>();
        var close = Game.Button("Fermer", overlay.transform, overlay.EndCameraView).gameObject;
        var player = CharacterManager.Instance.PlayerCharacter.playerController;
        Assert.False(overlay.gameObject.activeSelf);
        cameras.SelectCamera("Camera_Vue");
        // Movement is turned off so the close button can be shown to turn it back on.
        player.canMove = false;
        Assert.True(overlay.gameObject.activeSelf);
        Click(close);
        // Ending the view hides the overlay and the camera, returns to the third-person camera and
        // lets the player move again.
        Assert.False(overlay.gameObject.activeSelf || cam.activeSelf);
        Assert.True(cameras.currentPlayerCamera is ThirdPersonPlayerCamera && player.canMove);
        Assert.Empty(Errors());
    }
}

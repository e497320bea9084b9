/*
 * Builds the game's scene objects in code and wires each component's fields the way the scene
 * files would, so tests can drive real game scripts. Start registers the VEVH builder with Host
 * and then builds the start scene through Host.Build. StartAndLoad and PlayMission run Host frames
 * until the launcher reports its data loaded or the pop-up opens, and throw with every collected
 * log line if that never happens. The static fields point at the objects of the latest build, so a
 * test reads them only after Start or one of its wrappers. Cameras and World are set only when
 * Host runs the registered VEVH builder.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scenes for the tests, as their scene files would hold them: the start scene
/// (managers and windows kept across scenes, the loading panel and a mission button) and the
/// "VEVH" training scene (cameras, the avatar prefab, the 3D objects).
/// </summary>
public static class Game
{
    /// <summary>
    /// References filled by BuildStart and its helpers, and by BuildVevh for Cameras and World;
    /// static, so each build overwrites the previous test's objects.
    /// </summary>
    public static GameObject Root, MissionButton;
    public static Transform Canvas;
    public static PanelLoadDatas Loading;
    public static PopUpScript PopUp;
    public static UIMissionReview Review;
    public static UIOperation Operations;
    public static ObjectMenuManager Menu;
    public static ToolTipManager ToolTip;
    public static Animator World;
    public static CameraManager Cameras;

    /// <summary>
    /// Creates a UI object with the given components under a parent; a null parent leaves it at the
    /// scene root, as the Launcher canvas is.
    /// </summary>
    public static GameObject Ui(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, components);
        // A RectTransform is added only when none of the listed components already put one in
        // place, so every object made here can be cast to RectTransform, as the Quit button is in
        // BuildMenu.
        if (!(go.transform is RectTransform)) go.AddComponent<RectTransform>();
        // With worldPositionStays false, the child keeps its local values and sits at its parent's
        // origin instead of holding its old world position.
        go.transform.SetParent(parent, false);
        return go;
    }

    public static Text Label(string name, Transform parent) { return Ui(name, parent, typeof(Text)).GetComponent<Text>(); }

    /// <summary>
    /// A null onClick is allowed and adds no listener.
    /// </summary>
    public static Button Button(string name, Transform parent, UnityEngine.Events.UnityAction onClick)
    {
        var b = Ui(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    /// <summary>Builds the start scene and the VEVH builder; the mission button starts Mission1 in the mode.</summary>
    public static void Start(MissionScript.GameMode mode = MissionScript.GameMode.Mission, string iniText = null)
    {
        // Registered before the start scene exists, so the builder is in place before anything in
        // that scene can ask for VEVH.
        Host.RegisterScene("VEVH", BuildVevh);
        Host.Build(() => BuildStart(mode, iniText));
    }

    /// <summary>Starts the game and runs until the launcher has its data.</summary>
    public static void StartAndLoad(MissionScript.GameMode mode = MissionScript.GameMode.Mission)
    {
        Start(mode);
        // RunUntil returning false means the condition never held; the exception carries the whole
        // log so the cause of a stalled load is visible in the failure.
        if (!Host.RunUntil(() => LuncherState.Instance.AllDataLoaded)) throw new Exception("data not loaded: " + string.Join("\n", Host.Logs));
    }

    /// <summary>Starts the game, presses the mission button and runs until the first pop-up shows.</summary>
    public static void PlayMission(MissionScript.GameMode mode)
    {
        StartAndLoad(mode);
        Host.PointerClick(MissionButton);
        // Clicking MissionButton calls AskToLunchMission with the config, mode and file set in
        // BuildStart; the wait ends only once the pop-up's state is Open.
        if (!Host.RunUntil(() => PopUp.windowState == UIWindow.WindowState.Open)) throw new Exception("no pop-up: " + string.Join("\n", Host.Logs));
    }

    /// <summary>Clicks the pop-up's End button (Next first while there are pages left).</summary>
    public static void EndPopUp()
    {
        while (PopUp.NextButton.activeSelf) Host.PointerClick(PopUp.NextButton);
        // Only reached once Next is hidden, i.e. on the last page, where the End button closes the
        // pop-up or moves to the next content.
        Host.PointerClick(PopUp.EndButton);
    }

    /// <summary>
    /// Everything kept across scenes hangs under the Managers root; the launcher canvas is a
    /// separate root object holding the loading panel and the mission button.
    /// </summary>
    static void BuildStart(MissionScript.GameMode mode, string iniText)
    {
        Root = new GameObject("Managers");
        var settings = Root.AddComponent<SettingsManager>();
        Host.SetField(settings, "m_sourceType", SettingsManager.SourceType.Ressource);
        // A test can pass its own ini text; with null, the config asset under common/config in
        // Resources is used instead.
        Host.SetField(settings, "m_iniFile", iniText != null ? new TextAsset(iniText) : Resources.Load<TextAsset>("common/config"));
        Root.AddComponent<Managers>().dataConfig = Resources.Load<TextAsset>("dataConfig");
        Root.AddComponent<EventSystem>();
        Root.AddComponent<GUIManager>();
        Root.AddComponent<AudioManager>();
        Root.AddComponent<MissionScript>();
        Root.AddComponent<RewardManager>();
        var luncher = Root.AddComponent<LuncherState>();
        // The launcher and play states start disabled; only the launcher is given to GameManager,
        // as its initial state.
        luncher.enabled = false;
        Root.AddComponent<PlayState>().enabled = false;
        Root.AddComponent<GameManager>().initialState = luncher;

        Canvas = Ui("Canvas", Root.transform, typeof(Canvas)).transform;
        BuildPopUp();
        BuildReview();
        Ui("StopRaycast", Canvas, typeof(Image)).AddComponent<StopRaycastObj>();
        Operations = Ui("Operations", Canvas).AddComponent<UIOperation>();
        // Each operation button shows its number and calls AffichOperationStatus when clicked; its
        // Done marker starts hidden.
        Operations.UIOperationButtonPrefab = Host.Prefab("OperationButton", go =>
        {
            go.AddComponent<Image>();
            var b = go.AddComponent<OperationUIButton>();
            go.AddComponent<Button>().onClick.AddListener(b.AffichOperationStatus);
            b.m_numberTexte = Label("Number", go.transform);
            Ui("Done", go.transform, typeof(Image)).SetActive(false);
        });
        BuildMenu();
        var tip = Ui("ToolTip", Canvas);
        ToolTip = tip.AddComponent<ToolTipManager>();
        ToolTip.toolTipPanel = Ui("Panel", tip.transform).AddComponent<TooltipPanel>();
        ToolTip.toolTipPanel.toolTip = Label("Text", ToolTip.toolTipPanel.transform);
        Ui("SpecificCamera", Canvas).AddComponent<UISpecificCamera>();
        var fade = Ui("Fade", Canvas).AddComponent<Fade>();
        fade.fadeImage = Ui("Image", fade.transform, typeof(Image)).GetComponent<Image>();
        // The fade image starts fully transparent and inactive, so nothing covers the screen until
        // a fade runs.
        fade.fadeImage.color = Color.clear;
        fade.fadeImage.gameObject.SetActive(false);

        Transform launcher = Ui("Launcher", null, typeof(Canvas)).transform;
        Loading = Ui("LoadingPanel", launcher).AddComponent<PanelLoadDatas>();
        Loading.labelChargementGlobal = Label("Global", Loading.transform);
        Loading.labelChargementDetail = Label("Detail", Loading.transform);
        Loading.imageBarreChargement = Ui("Bar", Loading.transform, typeof(Image)).GetComponent<Image>();
        // The private mission fields are set through Host.SetField: config "vevh", the requested
        // mode and the file "Mission1".
        MissionButton = Ui("Mission1", launcher, typeof(Image), typeof(Button));
        var mission = MissionButton.AddComponent<MissionAttributeSettingObject>();
        Host.SetField(mission, "m_MissionConfigName", "vevh");
        Host.SetField(mission, "m_MissionMode", mode);
        Host.SetField(mission, "m_MissionFileName", "Mission1");
        MissionButton.GetComponent<Button>().onClick.AddListener(mission.AskToLunchMission);
    }

    static void BuildPopUp()
    {
        GameObject window = Ui("PopUp", Canvas);
        var p = PopUp = window.AddComponent<PopUpScript>();
        p.PopUpText = Ui("Text", window.transform);
        p.m_PopUpText = p.PopUpText.AddComponent<Text>();
        p.PopUpAvatar = Ui("Avatars", window.transform);
        // The order matters: Coach is m_avatarUI[0] and Expert m_avatarUI[1], which the pop-up
        // tests index directly.
        p.m_avatarUI.Add(Ui("Coach", p.PopUpAvatar.transform, typeof(Image)));
        p.m_avatarUI.Add(Ui("Expert", p.PopUpAvatar.transform, typeof(Image)));
        p.PopUpActivitiesContent = Ui("Activities", window.transform);
        p.PopupActivityPrefab = Host.Prefab("ActivityRow", go =>
        {
            var row = go.AddComponent<UIPopUpActivity>();
            row.Name = Label("Name", go.transform);
            row.StatusImg = Ui("Status", go.transform, typeof(Image)).GetComponent<Image>();
        });
        // Each button's click is routed to the matching PopUpScript action.
        p.PreviousButton = Button("Previous", window.transform, p.PreviousButtonAction).gameObject;
        p.NextButton = Button("Next", window.transform, p.NextButtonAction).gameObject;
        p.EndButton = Button("End", window.transform, p.EndButtonAction).gameObject;
        // Yes goes to the pass action, while No shares the End button's action.
        p.YesButton = Button("Yes", window.transform, p.PassButtonAction).gameObject;
        p.NoButton = Button("No", window.transform, p.EndButtonAction).gameObject;
        p.PopUpConfirm = Ui("Confirm", window.transform);
        p.confirmtext = Label("Text", p.PopUpConfirm.transform);
        p.PopUpInfo = Ui("Info", window.transform);
        p.infoText = Label("Text", p.PopUpInfo.transform);
        p.PopUpImage = Ui("Image", window.transform);
        p.PopUpImage_Image = p.PopUpImage.AddComponent<Image>();
        p.PopUpEndReport = Ui("EndReport", window.transform);
        // The end report starts hidden; its task, operation and activity prefabs nest as report
        // rows, each carrying a name label and a container or status image.
        p.PopUpEndReport.SetActive(false);
        var report = p.PopUpEndReport.AddComponent<PopUpEndReport>();
        report.m_TacheContent = Ui("Taches", report.transform);
        report.m_scrollView = Ui("Scroll", report.transform, typeof(LayoutElement)).GetComponent<LayoutElement>();
        report.m_reportTitle = Label("Title", report.transform);
        // Valid and invalid colours for the report rows.
        report.m_validColor = Color.green;
        report.m_UnvalidColor = Color.red;
        report.m_tachePrefab = Host.Prefab("RFTache", go =>
        {
            var row = go.AddComponent<RFTache>();
            row.m_tacheBackGround = go.AddComponent<Image>();
            row.m_TacheNameText = Label("Name", go.transform);
            row.m_operationContent = Ui("Operations", go.transform);
        });
        report.m_operationPrefab = Host.Prefab("RFOperation", go =>
        {
            var row = go.AddComponent<RFOperation>();
            row.m_operationBackGround = go.AddComponent<Image>();
            row.m_operationNameText = Label("Name", go.transform);
            row.m_activityContent = Ui("Activities", go.transform);
        });
        report.m_activityPrefab = Host.Prefab("RFActivity", go =>
        {
            var row = go.AddComponent<RFActivity>();
            row.m_activityNameText = Label("Name", go.transform);
            row.m_activityStatusImg = Ui("Status", go.transform, typeof(Image)).GetComponent<Image>();
        });
    }

    /// <summary>
    /// The task and operation prefabs carry nothing but a RectTransform; only the activity cell has
    /// a script and colours.
    /// </summary>
    static void BuildReview()
    {
        var r = Review = Ui("Review", Canvas).AddComponent<UIMissionReview>();
        r.ReviewContent = Ui("Content", r.transform).transform;
        r.ReviewBackgroundContent = Ui("Background", r.transform).transform;
        r.UITachePrefab = Host.Prefab("Tache", go => go.AddComponent<RectTransform>());
        r.UIOperationPrefab = Host.Prefab("Operation", go => go.AddComponent<RectTransform>());
        r.UIActivityPrefab = Host.Prefab("Activity", go =>
        {
            var cell = go.AddComponent<UIActivity>();
            // The review test expects green for a Valid activity and red for an Erreur one.
            cell.ValidColor = Color.green;
            cell.ErrorColor = Color.red;
            cell.PassColor = Color.gray;
        });
        r.TimerText = Label("Timer", r.transform);
        r.ScoreMax = Label("ScoreMax", r.transform);
        r.ScorePlayer = Label("Score", r.transform);
        // The tooltip label sits inside its own panel, so showing and hiding is checked on the
        // label's parent.
        r.tooltip = Label("Tooltip", Ui("TooltipPanel", r.transform).transform);
    }

    /// <summary>
    /// The object menu's Animator uses the ObjectMenu controller from Resources; the tests read its
    /// Open flag.
    /// </summary>
    static void BuildMenu()
    {
        GameObject window = Ui("ObjectMenu", Canvas, typeof(Animator));
        window.GetComponent<Animator>().runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Animators/ObjectMenu");
        Menu = window.AddComponent<ObjectMenuManager>();
        Menu.PropositionGroup = Ui("Proposition", window.transform);
        Menu.PropositionText = Label("Text", Menu.PropositionGroup.transform);
        Menu.ResponsesGroup = Ui("Responses", window.transform);
        // Exactly three response buttons are made; with a single response the tests expect only
        // the middle one, index 1, to show.
        for (int i = 0; i < 3; i++)
        {
            GameObject response = Ui("Response" + i, Menu.ResponsesGroup.transform, typeof(Text), typeof(Button));
            var button = response.AddComponent<ObjectMenuButton>();
            response.GetComponent<Button>().onClick.AddListener(button.Onclick);
            Menu.ResponseTextList.Add(button);
        }
        // The Quit button calls AskHide; its cast holds because Ui always leaves a RectTransform.
        Menu.QuitBtnRectTransform = (RectTransform)Button("Quit", window.transform, Menu.AskHide).transform;
    }

    /// <summary>The training scene: cameras, the avatar's prefab, spawn points and the 3D objects.</summary>
    static void BuildVevh()
    {
        // Two player cameras are registered: a plain view camera and a third-person rig whose
        // actual Camera sits under a Pivot child.
        Cameras = new GameObject("Cameras").AddComponent<CameraManager>();
        var view = new GameObject("ViewCamera", typeof(Camera), typeof(ViewPlayerCamera));
        var rig = new GameObject("ThirdPersonCamera");
        rig.AddComponent<ThirdPersonPlayerCamera>();
        var pivot = new GameObject("Pivot");
        pivot.transform.SetParent(rig.transform, false);
        new GameObject("Camera", typeof(Camera)).transform.SetParent(pivot.transform, false);
        Cameras.allPlayerCameras.Add(view);
        Cameras.allPlayerCameras.Add(rig);
        // Named scene cameras that the camera manager can select by name.
        new GameObject("Camera_Coffre", typeof(Camera)).transform.position = new Vector3(0, 2, -3);
        new GameObject("Camera_Servante", typeof(Camera));

        new GameObject("Input").AddComponent<InputManager>().characterJoystick = new GameObject("Joystick");
        // The player prefab carries the physics body, the character with its PersonCharacter, a
        // hidden held key object listed as an avatar object, and a controller that moves it with a
        // NavMeshAgent.
        new GameObject("Characters").AddComponent<CharacterManager>().playerPrefab = Host.Prefab("mario", go =>
        {
            go.AddComponent<Rigidbody>();
            var character = go.AddComponent<CharacterVEVH>();
            character.personCharacter = go.AddComponent<PersonCharacter>();
            var held = new GameObject("cle");
            held.transform.SetParent(go.transform);
            held.SetActive(false);
            character.m_avatarObjects.Add(held);
            var controller = go.AddComponent<ThirdPersonPlayerCharacterController>();
            controller.character = character;
            controller.agent = go.AddComponent<NavMeshAgent>();
        });
        var spawns = new GameObject("Spawns").AddComponent<SpawnManager>();
        // The only spawn point, with id "atelier", at (5, 0, 5).
        var point = new GameObject("Atelier").AddComponent<SpawnPoint>();
        point.id = "atelier";
        point.transform.SetParent(spawns.transform);
        point.transform.position = new Vector3(5, 0, 5);

        // The 3D root's Animator is also ContentAnimationManager's m_3DAnimator; the vehicle at
        // (0, 0, 2) holds the key, trunk and battery colliders, while balisage sits directly under
        // the 3D root.
        var world = new GameObject("3D");
        World = world.AddComponent<Animator>();
        var vehicle = new GameObject("vehicule");
        vehicle.transform.SetParent(world.transform);
        vehicle.transform.position = new Vector3(0, 0, 2);
        foreach (string name in new[] { "cle", "coffre", "batterie" })
            new GameObject(name, typeof(BoxCollider)).transform.SetParent(vehicle.transform, false);
        new GameObject("balisage", typeof(BoxCollider)).transform.SetParent(world.transform);
        new GameObject("Animations").AddComponent<ContentAnimationManager>().m_3DAnimator = World;
    }
}

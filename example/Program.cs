// The host's part for the example: builds the start scene as its scene file would, registers the
// builder of the "VEVH" scene, runs frames until the data is in, presses the mission button as a
// player would, runs frames, and prints what the player would see.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Keeps the few UI parts that Main reads after the frames have run.
/// </summary>
static class Program
{
    /// <summary>
    /// Set while BuildStart wires the loading panel, so Main can print what the panel shows once
    /// loading ends.
    /// </summary>
    static Text loadingGlobal, loadingDetail;
    /// <summary>
    /// Set by BuildStart so Main can wait on the pop-up's window state and then read its text.
    /// </summary>
    static PopUpScript popUp;

    static void Main()
    {
        // The end of Main prints only the Error and Exception lines of Host.Logs.
        Host.EchoLogs = false;
        // Data and player preferences share one folder under the system temp path.
        Host.dataPath = Path.Combine(Path.GetTempPath(), "game-example");
        Host.playerPrefsFolder = Host.dataPath;
        // Registered before Build, so BuildVevh is in place before any frame runs.
        Host.RegisterScene("VEVH", BuildVevh);
        GameObject missionButton = null;
        // The lambda catches the builder's result so that Main can click the mission button later.
        Host.Build(() => missionButton = BuildStart());

        // GameManager.Start asks for the LuncherState. If DataManager lists files for it, SetState
        // goes through PanelLoadDatas, and the frames run until the launcher is flagged as having
        // all its data.
        Host.RunUntil(() => LuncherState.Instance.AllDataLoaded);
        Console.WriteLine("Loading: " + loadingGlobal.text + " | " + loadingDetail.text);
        Console.WriteLine("State: " + GameManager.Instance.currentState.GetType().Name);

        // Runs the button's onClick, whose only listener is the mission's AskToLunchMission.
        Host.PointerClick(missionButton);
        // The state, scene, mission and pop-up text are printed only once the pop-up reports Open.
        Host.RunUntil(() => popUp.windowState == UIWindow.WindowState.Open);
        Console.WriteLine("State: " + GameManager.Instance.currentState.GetType().Name + " in scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Console.WriteLine("Mission: " + MissionScript.Instance.MissionName + " (" + MissionScript.Instance.m_ActualMode + ")");
        Console.WriteLine("Pop-up: " + popUp.m_PopUpText.text);
        // Errors and exceptions collected during the run are printed last, so a failure in a frame
        // still shows.
        foreach (string line in Host.Logs)
            if (line.StartsWith("Error") || line.StartsWith("Exception")) Console.WriteLine(line);
    }

    /// <summary>
    /// Creates a named UI node under parent with the given components. A node whose components did
    /// not already bring a RectTransform gets one, so every node built here has one. SetParent with
    /// false keeps the local position, rotation and scale rather than the world ones, and a null
    /// parent leaves the node at the scene root.
    /// </summary>
    static GameObject Ui(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (!(go.transform is RectTransform)) go.AddComponent<RectTransform>();
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// A Ui node carrying a Text, returned as that Text.
    /// </summary>
    static Text Label(string name, Transform parent) { return Ui(name, parent, typeof(Text)).GetComponent<Text>(); }

    /// <summary>The start scene: managers and windows kept across scenes, the loading panel and the launcher.</summary>
    static GameObject BuildStart()
    {
        // Every manager sits on this one object. GameManager.Awake calls DontDestroyOnLoad on it,
        // so these managers and the Canvas below it outlive the load of the training scene.
        var root = new GameObject("Managers");
        var settings = root.AddComponent<SettingsManager>();
        // The settings read their config TextAsset from Resources, which matches the Ressource
        // source type.
        Host.SetField(settings, "m_sourceType", SettingsManager.SourceType.Ressource);
        Host.SetField(settings, "m_iniFile", Resources.Load<TextAsset>("common/config"));
        root.AddComponent<Managers>().dataConfig = Resources.Load<TextAsset>("dataConfig");
        root.AddComponent<EventSystem>();
        root.AddComponent<GUIManager>();
        root.AddComponent<AudioManager>();
        root.AddComponent<MissionScript>();
        root.AddComponent<RewardManager>();
        var luncher = root.AddComponent<LuncherState>();
        // Both states start disabled. GameManager.SwitchState enables the chosen state and
        // disables every other GameState.
        luncher.enabled = false;
        root.AddComponent<PlayState>().enabled = false;
        // GameManager.Start passes this state's type to SetState, which finds the state again by
        // type and not through this reference.
        root.AddComponent<GameManager>().initialState = luncher;

        // Windows under this canvas hang from the kept root, so they stay when the scene changes.
        Transform canvas = Ui("Canvas", root.transform, typeof(Canvas)).transform;
        popUp = BuildPopUp(canvas);
        var review = Ui("Review", canvas).AddComponent<UIMissionReview>();
        review.ReviewContent = Ui("Content", review.transform).transform;
        review.ReviewBackgroundContent = Ui("Background", review.transform).transform;
        // Each prefab comes from Host.Prefab, made with the setup given to it.
        review.UITachePrefab = Host.Prefab("Tache", go => go.AddComponent<RectTransform>());
        review.UIOperationPrefab = Host.Prefab("Operation", go => go.AddComponent<RectTransform>());
        review.UIActivityPrefab = Host.Prefab("Activity", go => go.AddComponent<UIActivity>());
        review.TimerText = Label("Timer", review.transform);
        review.ScoreMax = Label("ScoreMax", review.transform);
        review.ScorePlayer = Label("Score", review.transform);
        review.tooltip = Label("Tooltip", Ui("TooltipPanel", review.transform).transform);
        Ui("StopRaycast", canvas, typeof(Image)).AddComponent<StopRaycastObj>();

        // With no parent, the launcher is a root of the start scene and is not kept by
        // DontDestroyOnLoad.
        Transform launcher = Ui("Launcher", null, typeof(Canvas)).transform;
        var panel = Ui("LoadingPanel", launcher).AddComponent<PanelLoadDatas>();
        // The chained assignment hands each label to the panel and also keeps it in a static field
        // for Main.
        panel.labelChargementGlobal = loadingGlobal = Label("Global", panel.transform);
        panel.labelChargementDetail = loadingDetail = Label("Detail", panel.transform);
        panel.imageBarreChargement = Ui("Bar", panel.transform, typeof(Image)).GetComponent<Image>();
        GameObject button = Ui("Mission1", launcher, typeof(Image), typeof(Button));
        var mission = button.AddComponent<MissionAttributeSettingObject>();
        // Config vevh, Mission mode and file Mission1 match the three parameters of
        // MissionScript.StartMission.
        Host.SetField(mission, "m_MissionConfigName", "vevh");
        Host.SetField(mission, "m_MissionMode", MissionScript.GameMode.Mission);
        Host.SetField(mission, "m_MissionFileName", "Mission1");
        button.GetComponent<Button>().onClick.AddListener(mission.AskToLunchMission);
        // Returned so that Main can click it.
        return button;
    }

    static PopUpScript BuildPopUp(Transform canvas)
    {
        GameObject window = Ui("PopUp", canvas);
        var p = window.AddComponent<PopUpScript>();
        p.PopUpText = Ui("Text", window.transform);
        p.m_PopUpText = p.PopUpText.AddComponent<Text>();
        p.PopUpAvatar = Ui("Avatars", window.transform);
        p.m_avatarUI.Add(Ui("Coach", p.PopUpAvatar.transform, typeof(Image)));
        p.PopUpActivitiesContent = Ui("Activities", window.transform);
        p.PopupActivityPrefab = Host.Prefab("ActivityRow", go =>
        {
            var row = go.AddComponent<UIPopUpActivity>();
            row.Name = Label("Name", go.transform);
            row.StatusImg = Ui("Status", go.transform, typeof(Image)).GetComponent<Image>();
        });
        // Each name is matched by reflection to a public field of PopUpScript named after it plus
        // Button. A name with no such field makes GetField return null, and SetValue then throws.
        foreach (string name in new[] { "Previous", "Next", "End", "Yes", "No" })
        {
            GameObject b = Ui(name, window.transform, typeof(Image), typeof(Button));
            typeof(PopUpScript).GetField(name + "Button").SetValue(p, b);
        }
        p.EndButton.GetComponent<Button>().onClick.AddListener(p.EndButtonAction);
        p.NextButton.GetComponent<Button>().onClick.AddListener(p.NextButtonAction);
        p.PreviousButton.GetComponent<Button>().onClick.AddListener(p.PreviousButtonAction);
        p.YesButton.GetComponent<Button>().onClick.AddListener(p.PassButtonAction);
        // No closes the pop-up the same way End does; Yes runs the pass action.
        p.NoButton.GetComponent<Button>().onClick.AddListener(p.EndButtonAction);
        p.PopUpEndReport = Ui("EndReport", window.transform);
        // The end report starts hidden.
        p.PopUpEndReport.SetActive(false);
        p.PopUpConfirm = Ui("Confirm", window.transform);
        p.confirmtext = Label("Text", p.PopUpConfirm.transform);
        p.PopUpInfo = Ui("Info", window.transform);
        p.infoText = Label("Text", p.PopUpInfo.transform);
        p.PopUpImage = Ui("Image", window.transform);
        p.PopUpImage_Image = p.PopUpImage.AddComponent<Image>();
        return p;
    }

    /// <summary>The training scene: cameras, the avatar's prefab, the mission and the 3D objects.</summary>
    static void BuildVevh()
    {
        var cameras = new GameObject("Cameras").AddComponent<CameraManager>();
        var view = new GameObject("ViewCamera", typeof(Camera), typeof(ViewPlayerCamera));
        var rig = new GameObject("ThirdPersonCamera");
        rig.AddComponent<ThirdPersonPlayerCamera>();
        var pivot = new GameObject("Pivot");
        pivot.transform.SetParent(rig.transform, false);
        new GameObject("Camera", typeof(Camera)).transform.SetParent(pivot.transform, false);
        // CameraManager's list gets the view camera and the third-person rig, whose Camera sits
        // under a Pivot child.
        cameras.allPlayerCameras.Add(view);
        cameras.allPlayerCameras.Add(rig);

        new GameObject("Input").AddComponent<InputManager>().characterJoystick = new GameObject("Joystick");
        // CharacterManager.CreatePlayerCharacter instantiates this prefab. Its GetComponent of
        // Character finds the CharacterVEVH, a subclass, and the controller is given that
        // character and a NavMeshAgent.
        new GameObject("Characters").AddComponent<CharacterManager>().playerPrefab = Host.Prefab("mario", go =>
        {
            go.AddComponent<Rigidbody>();
            var character = go.AddComponent<CharacterVEVH>();
            character.personCharacter = go.AddComponent<PersonCharacter>();
            var controller = go.AddComponent<ThirdPersonPlayerCharacterController>();
            controller.character = character;
            controller.agent = go.AddComponent<UnityEngine.AI.NavMeshAgent>();
        });

        var world = new GameObject("3D");
        var animator = world.AddComponent<Animator>();
        var vehicle = new GameObject("vehicule");
        vehicle.transform.SetParent(world.transform);
        // Each named part of the vehicle carries a BoxCollider.
        foreach (string name in new[] { "cle", "coffre", "batterie" })
            new GameObject(name, typeof(BoxCollider)).transform.SetParent(vehicle.transform);
        new GameObject("balisage", typeof(BoxCollider)).transform.SetParent(world.transform);

        // ContentAnimationManager.LunchAnimation sets its starter bool on the Animator of the 3D
        // root.
        new GameObject("Animations").AddComponent<ContentAnimationManager>().m_3DAnimator = animator;
    }
}

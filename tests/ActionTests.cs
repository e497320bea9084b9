/*
 * Exercises the game's scene actions end to end. Each test starts a mission through Game, or
 * builds objects directly, and attaches GameObjectAction components whose typeString and
 * actionElement XML match what a scene file holds. It then fires pointer, trigger, popup and
 * mission events through Host and checks animator bools, tooltip visibility, activity status,
 * cameras and popups. Put and Toggle build the actions, Ends advances the mission by closing
 * popups, and Activity reads a status by task, operation and activity index. Dump and Sample use
 * reflection to check that ToXML and Init round-trip for every action type.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;
using Xunit;
using static MissionScript.GameMode;

/// <summary>
/// Errors() is called unqualified throughout as the list of logged errors; each test that checks it
/// expects it empty unless the test provokes an error on purpose.
/// </summary>
public class ActionTests : EngineTest
{
    static GameObject Find(string path) { return GameObject.Find(path); }

    /// <summary>A GameObjectAction as a scene file holds it: typeString and the actionElement XML.</summary>
    static ActionCYRAVIK Put(GameObject go, string type, string attrs, string on = "click", string off = null)
    {
        var g = go.AddComponent<GameObjectAction>();
        g.typeString = type;
        // The attrs text is inserted raw, so callers pass ready-made attributes in single quotes.
        // For example, Put(go, "ActionJouerSon", "son='bip'") yields <actionElement
        // type='ActionJouerSon' son='bip'><declencheur value='click'/></actionElement>. The
        // declencheur element names the start trigger and interrupteur the stop trigger; passing
        // null for either leaves its element out.
        g.xml = "<actionElement type='" + type + "' " + attrs + ">" + (on == null ? "" : "<declencheur value='" + on + "'/>")
            + (off == null ? "" : "<interrupteur value='" + off + "'/>") + "</actionElement>";
        return g.action;
    }

    /// <summary>An object whose own Animator bool "On" an ActionInvertAnimatorBool toggles.</summary>
    static Animator Toggle(string name, string on, string attrs = "", string off = null)
    {
        var go = new GameObject(name, typeof(Animator), typeof(BoxCollider));
        // variableName='On' always comes before the extra attrs, so each toggle inverts its own
        // Animator's "On" bool. An odd number of firings reads true and an even number, including
        // zero, reads false; later tests rely on this parity.
        Put(go, "ActionInvertAnimatorBool", "variableName='On' " + attrs, on, off);
        return go.GetComponent<Animator>();
    }

    /// <summary>
    /// Each step closes the current popup and then runs one frame so the mission can react before
    /// the next close. Ends(3) therefore steps through three popups in turn.
    /// </summary>
    static void Ends(int count) { for (int i = 0; i < count; i++) { Game.EndPopUp(); Host.RunFrames(1); } }
    /// <summary>
    /// All three indices are zero-based: Activity(0, 1, 1) is the second activity of the second
    /// operation in the first task.
    /// </summary>
    static VEVHActivity Activity(int t, int o, int a) { return MissionScript.Instance.MissionTaches[t].m_TacheOperation[o].m_OperationActivities[a]; }
    /// <summary>
    /// True while the tooltip panel's own GameObject is active; parent activity is not considered.
    /// </summary>
    static bool Tip() { return Game.ToolTip.toolTipPanel.gameObject.activeSelf; }

    [Fact]
    public void ShippedConfigurationActionValidatesActivityAndRemoveTakesThemOff()
    {
        // The mission opens with popups; after three closes the first activity waits for a click
        // on the balisage object, which validates it and shows the next instruction.
        Game.PlayMission(Mission);
        Ends(3);
        Host.PointerClick(Find("3D/balisage"));
        Host.RunFrames(1);
        Assert.Equal(VEVHActivity.Status.Valid, Activity(0, 0, 0).m_status);
        Assert.Equal("Contrôlez le matériel.", Game.PopUp.m_PopUpText.text);
        // The installed actions must equal, as a sorted multiset of XML strings, every
        // actionElement under the sceneConfig named 'start' in the configuration resource. Order
        // does not matter, but a duplicate or missing action does.
        var doc = new XmlDocument();
        doc.LoadXml(Resources.Load<TextAsset>("common/configuration").text);
        Assert.Equal(doc.SelectNodes("//sceneConfig[@name='start']//actionElement").Cast<XmlElement>().Select(e => e.OuterXml).OrderBy(x => x),
            Object.FindObjectsOfType<GameObjectAction>().Select(g => g.xml).OrderBy(x => x));
        // Pointer-enter on the key shows its scene tooltip; removing all scene configs must hide
        // it at once, before any frame runs.
        Host.PointerEnter(Find("3D/vehicule/cle"));
        SceneConfigManager.RemoveAllSceneConfig();
        Assert.False(Tip());
        // Unity destroys components at the end of a frame, so the removed actions only disappear
        // after this frame.
        Host.RunFrames(1);
        Assert.Empty(Object.FindObjectsOfType<GameObjectAction>());
        Assert.Empty(Errors());
        // These three installs use an unknown first argument, an unknown second argument, and
        // 'start' while balisage is inactive, which GameObject.Find cannot locate. Together they
        // log three errors, and the last one still installs the four actions whose objects are
        // found.
        SceneConfigManager.InstallSceneConfig("absent", "", null, 0, 0);
        SceneConfigManager.InstallSceneConfig("vevh", "absent", null, 0, 0);
        Find("3D/balisage").SetActive(false);
        SceneConfigManager.InstallSceneConfig("vevh", "start", null, 0, 0);
        Assert.Equal(3, Errors().Count);
        Assert.Equal(4, Object.FindObjectsOfType<GameObjectAction>().Length);
    }

    [Fact]
    public void InstallSceneConfigActionReplacesTheInstalledActions()
    {
        Game.PlayMission(Mission);
        // Data has the form name@gameObjectId, the same form Dump prints for
        // SceneConfigManager.Data.
        Put(new GameObject("Switch"), "ActionInstallSceneConfig", "Data='intervention@3D/vehicule/batterie'");
        Host.PointerClick(Find("Switch"));
        // The frame lets the destroy of the replaced actions take effect before balisage is
        // checked.
        Host.RunFrames(1);
        Assert.Null(Find("3D/balisage").GetComponent<GameObjectAction>());
        var installed = (ActionVEVHActivity)Find("3D/vehicule/batterie").GetComponent<GameObjectAction>().action;
        Assert.Equal(1, installed.TacheId);
        // Switch keeps its own action; apart from it, only the one action installed on the battery
        // remains.
        Assert.Single(Object.FindObjectsOfType<GameObjectAction>().Where(g => g.name != "Switch"));
    }

    [Fact]
    public void PointerEnterRunsOnceAndTheUpdateRechecksTheDistance()
    {
        Game.PlayMission(Mission);
        Animator lamp = Toggle("Lamp", "mouseEnter", "usePlayerMode='True'");
        Put(lamp.gameObject, "ActionSetToolTip", "usePlayerMode='True' tooltip='x' show='True' useTextManager='False'", "mouseEnter", "mouseExit");
        Transform player = CharacterManager.Instance.PlayerCharacter.transform;
        // At z = 10 the player is out of reach for usePlayerMode, so the pointer-enter is held
        // without running either action.
        player.position = new Vector3(0, 0, 10);
        Host.PointerEnter(lamp.gameObject);
        Host.RunFrames(2);
        Assert.False(lamp.GetBool("On") || Tip());
        // With the pointer still over the lamp, each frame rechecks the distance. Coming into
        // range runs the toggle and shows the tooltip once rather than every frame.
        player.position = Vector3.zero;
        Host.RunFrames(2);
        Assert.True(lamp.GetBool("On"));
        Assert.True(Tip());
        // Leaving range hides the tooltip. Coming back runs both actions again, so the tooltip
        // shows again and the toggle flips a second time back to false.
        player.position = new Vector3(0, 0, 10);
        Host.RunFrames(2);
        Assert.False(Tip());
        player.position = Vector3.zero;
        Host.RunFrames(2);
        Assert.True(Tip());
        Assert.False(lamp.GetBool("On"));
        // Pointer-exit is the tooltip's stop trigger and hides it without waiting for a frame.
        Host.PointerExit(lamp.gameObject);
        Assert.False(Tip());
    }

    [Fact]
    public void TriggerAndPlayerTriggerEdgesAndDisableSendsTheExits()
    {
        Game.PlayMission(Mission);
        Animator any = Toggle("Any", "trigger_enter", "", "trigger_exit");
        Animator player = Toggle("Player", "playerTrigger_enter");
        Collider other = new GameObject("Other").AddComponent<BoxCollider>();
        // The avatar needs a collider of its own for playerTrigger_enter to accept it. The plain
        // Other collider fires trigger_enter but not playerTrigger_enter.
        Collider avatar = CharacterManager.Instance.PlayerCharacter.gameObject.AddComponent<CapsuleCollider>();
        Host.TriggerEnter(any.gameObject, other);
        Host.TriggerEnter(player.gameObject, other);
        Assert.True(any.GetBool("On"));
        Assert.False(player.GetBool("On"));
        Host.TriggerEnter(player.gameObject, avatar);
        Assert.True(player.GetBool("On"));
        // This second trigger_enter also flips the Any toggle back to false; only the tooltip is
        // checked afterwards.
        Put(any.gameObject, "ActionSetToolTip", "tooltip='x' show='True' useTextManager='False'", "trigger_enter", "trigger_exit");
        Host.TriggerEnter(any.gameObject, other);
        Assert.True(Tip());
        // Deactivating the object must send trigger_exit to its actions, which stops the tooltip.
        any.gameObject.SetActive(false);
        Assert.False(Tip());
    }

    [Fact]
    public void MissionEventsFireTheirActions()
    {
        Game.PlayMission(Mission);
        Animator auto = Toggle("Auto", "automatic"), op = Toggle("Op", "startOperation"), next = Toggle("Next", "nextVEVHActivity"), anim = Toggle("Anim", "endAnimation");
        // 'automatic' actions fire on the first frame of play, before any popup is closed.
        Host.RunFrames(1);
        Assert.True(auto.GetBool("On"));
        Assert.False(op.GetBool("On"));
        // Closing the first two popups starts an operation, firing startOperation.
        Ends(2);
        Assert.True(op.GetBool("On"));
        Assert.False(next.GetBool("On"));
        Host.PointerClick(Find("3D/balisage"));
        Host.RunFrames(1);
        Assert.True(next.GetBool("On"));
        Assert.False(anim.GetBool("On"));
        // After the remaining popup closes and three seconds of game time pass, endAnimation has
        // fired.
        Ends(1);
        Host.RunFor(3);
        Assert.True(anim.GetBool("On"));
    }

    [Fact]
    public void ClosePopupMatchesTheObjectNameOrUIAndTheParameter()
    {
        Game.PlayMission(Mission);
        Animator plain = Toggle("Plain", "closePopup"), param = Toggle("Param", "closePopup", "popUpParam='p'");
        // The close parameter starts empty, so only the action with no popUpParam fires.
        Ends(1);
        Assert.True(plain.GetBool("On"));
        Assert.False(param.GetBool("On"));
        // With the parameter "p", only Param fires; Plain stays true, which shows it did not flip
        // again. The close then resets the parameter to "".
        Game.PopUp.SetCloseParam("p");
        Ends(1);
        Assert.True(param.GetBool("On"));
        Assert.True(plain.GetBool("On"));
        Assert.Equal("", Game.PopUp.GetCloseParam());
        // Once the popup is linked to Plain's GameObjectAction, a close with an empty parameter
        // fires Plain (true to false) and leaves Param unchanged.
        Game.PopUp.SetObjet(plain.GetComponent<GameObjectAction>());
        Ends(1);
        Assert.False(plain.GetBool("On"));
        Assert.True(param.GetBool("On"));
    }

    [Fact]
    public void ClickNeedsThePlayerWithinTheModeDistance()
    {
        Game.PlayMission(Mission);
        Ends(3);
        Host.PointerClick(Find("3D/balisage"));
        Host.RunFrames(1);
        GameObject coffre = Find("3D/vehicule/coffre");
        // The coffre click is ignored with the player at (0, 0, 5.5) and accepted at (0, 0, 4.5),
        // so the reach for the current mode lies between those two positions.
        CharacterManager.Instance.PlayerCharacter.transform.position = new Vector3(0, 0, 5.5f);
        Host.PointerClick(coffre);
        Assert.Equal(VEVHActivity.Status.NonCommencee, Activity(0, 1, 1).m_status);
        CharacterManager.Instance.PlayerCharacter.transform.position = new Vector3(0, 0, 4.5f);
        Host.PointerClick(coffre);
        Assert.Equal(VEVHActivity.Status.Valid, Activity(0, 1, 1).m_status);
    }

    [Fact]
    public void DelayRunsInGameTimeAndAStopInTheDelayCancelsIt()
    {
        Game.PlayMission(Mission);
        Animator lamp = Toggle("Lamp", "click", "delay='1'", "mouseExit");
        Host.PointerClick(lamp.gameObject);
        // The delay counts game time: nothing happens at 0.9 s, and the toggle has run by 1.1 s.
        Host.RunFor(0.9f);
        Assert.False(lamp.GetBool("On"));
        Host.RunFor(0.2f);
        Assert.True(lamp.GetBool("On"));
        Host.PointerClick(lamp.gameObject);
        Host.RunFor(0.5f);
        // The second click starts another delay. The mouseExit 0.5 s into it is this action's stop
        // trigger and cancels the pending run, so a further second leaves the bool at true.
        Host.PointerEnter(lamp.gameObject);
        Host.PointerExit(lamp.gameObject);
        Host.RunFor(1);
        Assert.True(lamp.GetBool("On"));
    }

    [Fact]
    public void ClickOnceRunsOnlyOnce()
    {
        Game.PlayMission(Mission);
        Animator once = Toggle("Once", "clickOnce"), every = Toggle("Every", "click");
        // Each object is clicked twice. clickOnce flips once and ends true; click flips twice and
        // ends false.
        for (int i = 0; i < 2; i++) { Host.PointerClick(once.gameObject); Host.PointerClick(every.gameObject); }
        Assert.True(once.GetBool("On"));
        Assert.False(every.GetBool("On"));
    }

    /// <summary>
    /// Turns an action into a comparable string. Lists become [a,b], Data becomes name@id, and an
    /// ActionCYRAVIK becomes name=value pairs of all its public fields, inherited ones included,
    /// joined by ';' and without gameObjectAction. Any other value is concatenated to "", so null
    /// prints as empty. For example, a list of two strings prints as [v1,v1].
    /// </summary>
    static string Dump(object o)
    {
        if (o is System.Collections.IList list) return "[" + string.Join(",", list.Cast<object>().Select(Dump)) + "]";
        if (o is SceneConfigManager.Data d) return d.name + "@" + d.gameObjectId;
        return o is ActionCYRAVIK ? string.Join(";", o.GetType().GetFields().Where(f => f.Name != "gameObjectAction").Select(f => f.Name + "=" + Dump(f.GetValue(o)))) : "" + o;
    }

    /// <summary>
    /// Returns a non-default value per field type so that a field lost by ToXML shows up as a
    /// difference. Enums take their last value. Any other type is taken as a list with one generic
    /// argument and a parameterless constructor and gets two samples; a type outside these cases
    /// makes the test throw.
    /// </summary>
    static object Sample(System.Type t)
    {
        if (t == typeof(string)) return "v1";
        if (t == typeof(bool)) return true;
        if (t == typeof(float)) return 2.5f;
        if (t == typeof(int)) return 2;
        if (t.IsEnum) return System.Enum.GetValues(t).Cast<object>().Last();
        if (t == typeof(SceneConfigManager.Data)) return new SceneConfigManager.Data { name = "n", gameObjectId = "a/b" };
        var list = (System.Collections.IList)System.Activator.CreateInstance(t);
        list.Add(Sample(t.GetGenericArguments()[0]));
        list.Add(Sample(t.GetGenericArguments()[0]));
        return list;
    }

    [Fact]
    public void ToXmlThenInitGivesTheSameFieldsForEveryActionType()
    {
        List<string> types = ActionCYRAVIK.GetAllActions();
        // The exact count makes adding or removing an action type fail here until the test is
        // updated.
        Assert.Equal(17, types.Count);
        foreach (string type in types)
        {
            var action = ScriptableObject.CreateInstance(type) as ActionCYRAVIK;
            // The common fields set through Init, the click and menu start triggers, the mouseExit
            // stop trigger and the other arguments, are also compared by Dump, since GetFields
            // includes inherited public fields.
            action.Init(new List<ActionCYRAVIK.TypeDeclencheur> { ActionCYRAVIK.TypeDeclencheur.click, ActionCYRAVIK.TypeDeclencheur.menu },
                new List<ActionCYRAVIK.TypeDeclencheur> { ActionCYRAVIK.TypeDeclencheur.mouseExit }, "Outils/Cle", 1.5f, true, "p");
            // Only fields declared by the concrete type get samples, and actionsGroupsId is left
            // untouched.
            foreach (var f in action.GetType().GetFields().Where(f => f.DeclaringType != typeof(ActionCYRAVIK) && f.Name != "actionsGroupsId"))
                f.SetValue(action, Sample(f.FieldType));
            var copy = ScriptableObject.CreateInstance(type) as ActionCYRAVIK;
            // The copy is built only from the XML, so Dump equality shows that ToXML writes and
            // Init reads back every compared field.
            copy.Init(action.ToXML());
            Assert.Equal(Dump(action), Dump(copy));
        }
    }

    [Fact]
    public void APrefabCloneRebuildsItsOwnActionFromTypeStringAndXml()
    {
        var toggle = ScriptableObject.CreateInstance<ActionInvertAnimatorBool>();
        toggle.Init(new List<ActionCYRAVIK.TypeDeclencheur> { ActionCYRAVIK.TypeDeclencheur.click }, new List<ActionCYRAVIK.TypeDeclencheur>(), "", 0, "", "On");
        // Both clones come from the same prefab whose action was set through Init. Clicking clone
        // a must flip only a's Animator, so each clone acts on its own object.
        GameObject prefab = Host.Prefab("Lamp", go => { go.AddComponent<Animator>(); go.AddComponent<GameObjectAction>().Init(toggle); });
        var a = (GameObject)Object.Instantiate(prefab);
        var b = (GameObject)Object.Instantiate(prefab);
        Host.PointerClick(a);
        Assert.True(a.GetComponent<Animator>().GetBool("On"));
        Assert.False(b.GetComponent<Animator>().GetBool("On"));
    }

    [Fact]
    public void ActiveCameraDisablesThenEnablesTheNamedCamera()
    {
        Game.PlayMission(Mission);
        Put(new GameObject("Serv"), "ActionActiveCamera", "cameraName='Camera_Servante' enable='True'");
        Put(new GameObject("Coffre"), "ActionActiveCamera", "cameraName='Camera_Coffre' enable='True' disableAll='True'");
        Put(new GameObject("Off"), "ActionActiveCamera", "cameraName='Camera_Coffre' enable='False'");
        // Camera.allCameras lists only enabled cameras. The names starting with "Camera_" are
        // sorted and comma-joined, so "" means none of them is enabled.
        System.Func<string> on = () => string.Join(",", Camera.allCameras.Select(c => c.name).Where(n => n.StartsWith("Camera_")).OrderBy(n => n));
        Host.PointerClick(Find("Serv"));
        Assert.Equal("Camera_Servante", on());
        // disableAll turns the other cameras off, leaving only Camera_Coffre; it also becomes the
        // manager's current camera.
        Host.PointerClick(Find("Coffre"));
        Assert.Equal("Camera_Coffre", on());
        Assert.Equal("Camera_Coffre", CameraManager.Instance.currentCamera.name);
        Host.PointerClick(Find("Off"));
        Assert.Equal("", on());
    }

    [Fact]
    public void ChangeCameraFadesStopsThePlayerRunsCameraChangingAndThirdEndsTheView()
    {
        Game.PlayMission(Mission);
        var door = new GameObject("Door");
        // The door holds three actions: a click-triggered fading change, a tooltip on
        // cameraChanging, and a second change that also listens to cameraChanging. The final
        // Errors check therefore covers a change started from inside a change.
        Put(door, "ActionChangeCamera", "cameraName='Camera_Coffre' fade='True' fadeTime='1'");
        Put(door, "ActionSetToolTip", "tooltip='vue' show='True' useTextManager='False'", "cameraChanging");
        Put(door, "ActionChangeCamera", "cameraName='Camera_Coffre' fade='True' fadeTime='1'", "cameraChanging");
        Put(new GameObject("Back"), "ActionChangeCamera", "cameraName='third' fade='False' fadeTime='0'");
        PlayerCharacterController controller = CharacterManager.Instance.PlayerCharacter.playerController;
        Host.PointerClick(door);
        // The click stops the player and fires cameraChanging at once, while the switch itself
        // waits for the fade.
        Assert.False(controller.canMove);
        Assert.True(Tip());
        Assert.NotEqual("Camera_Coffre", CameraManager.Instance.currentCamera.name);
        // fadeTime is 1 s, so after 1.1 s the new camera is current.
        Host.RunFor(1.1f);
        Assert.Equal("Camera_Coffre", CameraManager.Instance.currentCamera.name);
        // 'third' restores movement and the joystick and returns to the third-person player
        // camera, which must be active.
        Host.PointerClick(Find("Back"));
        Assert.True(controller.canMove && InputManager.Instance.characterJoystick.activeSelf);
        Assert.IsType<ThirdPersonPlayerCamera>(CameraManager.Instance.currentPlayerCamera);
        Assert.True(CameraManager.Instance.currentCamera.gameObject.activeInHierarchy);
        Assert.Empty(Errors());
    }

    [Fact]
    public void ChangeModeSetsTheNamedPlayerMode()
    {
        Game.PlayMission(Mission);
        PlayerMode before = PlayerModeManager.currentMode;
        // Selecting a fixed camera first means the mode change must also bring back the
        // third-person camera.
        CameraManager.Instance.SelectCamera("Camera_Coffre");
        Put(new GameObject("Mode"), "ActionChangeMode", "mode='ThirdPersonPlayerMode'");
        Host.PointerClick(Find("Mode"));
        Assert.NotSame(before, PlayerModeManager.currentMode);
        Assert.IsType<ThirdPersonPlayerMode>(PlayerModeManager.currentMode);
        Assert.IsType<ThirdPersonPlayerCamera>(CameraManager.Instance.currentPlayerCamera);
        Assert.True(CameraManager.Instance.currentCamera.gameObject.activeInHierarchy);
    }

    [Fact]
    public void ExecuteMethodCallsOnItsObjectOrANamedTargetAndLogsAMissingTarget()
    {
        Game.PlayMission(Mission);
        // An empty target runs the method on the action's own object, so Hide closes the popup it
        // sits on.
        Put(Game.PopUp.gameObject, "ActionExecuteMethod", "target='' method='Hide'");
        // A named target is looked up and gets the parameter: Show with 'cle' activates the
        // player's child named "cle".
        Put(new GameObject("Hand"), "ActionExecuteMethod", "target='mario(Clone)' method='Show' parameter='cle'");
        Put(new GameObject("Lost"), "ActionExecuteMethod", "target='absent' method='Show'");
        Host.PointerClick(Game.PopUp.gameObject);
        Assert.Equal(UIWindow.WindowState.Close, Game.PopUp.windowState);
        Host.PointerClick(Find("Hand"));
        Assert.True(CharacterManager.Instance.PlayerCharacter.transform.Find("cle").gameObject.activeSelf);
        Assert.Empty(Errors());
        // An unknown target logs exactly one error, whose text names the action type.
        Host.PointerClick(Find("Lost"));
        Assert.Contains("ActionExecuteMethod", Assert.Single(Errors()));
    }

    [Fact]
    public void InvertAnimatorBoolTogglesTheBoolOfTheObjectAtThePath()
    {
        Game.PlayMission(Mission);
        Put(new GameObject("Switch"), "ActionInvertAnimatorBool", "objetPath='3D' variableName='Open'");
        Host.PointerClick(Find("Switch"));
        // Game.World is read as the Animator that the path '3D' points to; each click inverts its
        // "Open" bool.
        Assert.True(Game.World.GetBool("Open"));
        Host.PointerClick(Find("Switch"));
        Assert.False(Game.World.GetBool("Open"));
    }

    [Fact]
    public void JouerSonPlaysTheNamedClip()
    {
        var audio = new GameObject("Audio").AddComponent<AudioManager>();
        // The clip has 44100 samples at 44100 Hz on one channel, so it lasts one second.
        // AudioManager looks it up by its name "bip".
        audio.AddAudioClip(AudioClip.Create("bip", 44100, 1, 44100, false));
        Put(new GameObject("Bell"), "ActionJouerSon", "son='bip'");
        Host.PointerClick(Find("Bell"));
        Assert.Equal(AudioManager.AudioPlayerState.Play, audio.state);
        Assert.Equal("bip", audio.audioSource.clip.name);
        Assert.True(audio.audioSource.isPlaying);
    }

    [Fact]
    public void LunchOperationStartsTheWaitingOperationsFirstActivity()
    {
        Game.PlayMission(Apprentissage);
        Ends(3);
        Host.PointerClick(Find("3D/balisage"));
        // In this mode, validating balisage and closing the next popup leaves the following
        // operation waiting, so the current activity is unchanged until the action runs.
        Host.RunFrames(1);
        Ends(1);
        Put(new GameObject("Go"), "ActionLunchOperation", "");
        Assert.Equal("Poser le balisage", MissionScript.Instance.ActualActivity.m_activityName);
        Host.PointerClick(Find("Go"));
        Assert.Equal("Prendre la clé", MissionScript.Instance.ActualActivity.m_activityName);
    }

    [Fact]
    public void MiseEnEvidenceFlashesWhileTheActivityWaitsElseConstantOrOff()
    {
        Game.PlayMission(Mission);
        Ends(3);
        var flash = new GameObject("Flash");
        var steady = new GameObject("Steady");
        // The blinking highlight with frequency 2 maps onto the Highlighter's flashing state. The
        // non-blinking one maps onto a constant highlight.
        Put(flash, "ActionMiseEnEvidence", "on='True' blink='True' flashingFrequency='2'");
        Put(steady, "ActionMiseEnEvidence", "usePlayerMode='True' on='True' blink='False'", "trigger_enter");
        Host.PointerClick(flash);
        // A null collider is passed: trigger_enter fires here without a real collider.
        Host.TriggerEnter(steady, null);
        var flashing = flash.GetComponent<HighlightingSystem.Highlighter>();
        Assert.True(flashing.flashing);
        Assert.Equal(2f, flashing.flashingFrequency);
        Assert.True(steady.GetComponent<HighlightingSystem.Highlighter>().constant);
        // Out of range, the usePlayerMode highlight switches off on the next trigger rather than
        // staying on.
        CharacterManager.Instance.PlayerCharacter.transform.position = new Vector3(0, 0, 10);
        Host.TriggerEnter(steady, null);
        Assert.False(steady.GetComponent<HighlightingSystem.Highlighter>().highlighted);
        // Once balisage has been clicked, a new blinking highlight is not shown.
        Host.PointerClick(Find("3D/balisage"));
        var late = new GameObject("Late");
        Put(late, "ActionMiseEnEvidence", "on='True' blink='True' flashingFrequency='2'");
        Host.PointerClick(late);
        Assert.False(late.GetComponent<HighlightingSystem.Highlighter>().highlighted);
    }

    [Fact]
    public void MiseEnEvidenceOnTheUILayerStartsTheBlinkThenStopsIt()
    {
        Game.PlayMission(Mission);
        GameObject button = Game.Ui("Button", Game.Canvas);
        // Layer 5 is Unity's built-in UI layer. On that layer the action tints the Image under the
        // object instead of adding a Highlighter.
        button.layer = 5;
        var image = Game.Ui("Image", button.transform, typeof(UnityEngine.UI.Image)).GetComponent<UnityEngine.UI.Image>();
        Put(button, "ActionMiseEnEvidence", "on='True' blink='True' flashingFrequency='1'");
        Host.PointerClick(button);
        Host.RunFor(0.5f);
        Assert.NotEqual(Color.white, image.color);
        // The second click stops the blink, and the image is back to white.
        Host.PointerClick(button);
        Host.RunFor(0.5f);
        Assert.Equal(Color.white, image.color);
    }

    [Fact]
    public void PassControlShowsThePassPopUpWithItsAvatarAndCloseParameter()
    {
        Game.PlayMission(Mission);
        // Text holds two text ids separated by '|'. The first page shows the first text, and the
        // Expert avatar is the one at index 1.
        Put(new GameObject("Pass"), "ActionPassControl", "popUpParam='pass' Text='op_securiser|op_controler' AvatarName='Expert'");
        Host.PointerClick(Find("Pass"));
        Assert.Equal("Sécurisez la zone de travail.", Game.PopUp.m_PopUpText.text);
        Assert.True(Game.PopUp.m_avatarUI[1].activeSelf);
        Assert.Equal("pass", Game.PopUp.GetCloseParam());
        // Next moves to the second page, which offers the Yes button.
        Host.PointerClick(Game.PopUp.NextButton);
        Assert.True(Game.PopUp.YesButton.activeSelf);
    }

    [Fact]
    public void SetAnimatorBoolLaunchesTheContentAnimation()
    {
        Game.PlayMission(Mission);
        Put(new GameObject("Anim"), "ActionSetAnimatorBool", "objetPath='3D' variableName='Start_controle_materiel' value='True'");
        Host.PointerClick(Find("Anim"));
        Assert.True(Game.World.GetBool("Start_controle_materiel"));
        // Setting the bool starts a content animation. Two frames later the raycast blocker window
        // is open, and it closes again within 2.5 s.
        Host.RunFrames(2);
        Assert.Equal(UIWindow.WindowState.Open, GUIManager.Instance.GetGUI<StopRaycastObj>().windowState);
        Host.RunFor(2.5f);
        Assert.Equal(UIWindow.WindowState.Close, GUIManager.Instance.GetGUI<StopRaycastObj>().windowState);
    }

    [Fact]
    public void SetOperationUIAddsTheOperationButtonOnce()
    {
        Game.PlayMission(Apprentissage);
        Ends(2);
        Put(new GameObject("Op"), "ActionSetOperationUI", "description='op_securiser' spriteName='securiser' operationId='1'");
        Host.PointerClick(Find("Op"));
        // The second click must not add a second button. The number text comes from operationId
        // and the text id from description.
        Host.PointerClick(Find("Op"));
        var button = Assert.Single(Game.Operations.GetComponentsInChildren<OperationUIButton>());
        Assert.Equal("1", button.m_numberTexte.text);
        Assert.Equal("op_securiser", button.ButtonTextId);
    }

    [Fact]
    public void SetStateSwitchesTheGameState()
    {
        Game.PlayMission(Mission);
        Put(new GameObject("Back"), "ActionSetState", "newState='LuncherState'");
        Host.PointerClick(Find("Back"));
        // The state switch takes effect on the next frame: the launcher state enables and the play
        // state disables.
        Host.RunFrames(1);
        Assert.True(LuncherState.Instance.enabled);
        Assert.False(Object.FindObjectOfType<PlayState>().enabled);
    }

    [Fact]
    public void SetToolTipShowsATextIdOrALiteralAndStopHidesIt()
    {
        Game.PlayMission(Mission);
        GameObject cle = Find("3D/vehicule/cle");
        // The key's scene tooltip goes through the text manager, so its id shows as the translated
        // "Clé du véhicule".
        Host.PointerEnter(cle);
        Assert.True(Tip());
        Assert.Equal("Clé du véhicule", Game.ToolTip.toolTipPanel.toolTip.text);
        Host.PointerExit(cle);
        Assert.False(Tip());
        // With useTextManager='False' the tooltip text is shown as written.
        Put(new GameObject("Door"), "ActionSetToolTip", "tooltip='Porte' show='True' useTextManager='False'");
        Host.PointerClick(Find("Door"));
        Assert.Equal("Porte", Game.ToolTip.toolTipPanel.toolTip.text);
        Assert.True(Tip());
    }

    [Fact]
    public void SetUIPopupShowsTextsAndAvatarAndLinksTheObjectForClosePopup()
    {
        Game.PlayMission(Mission);
        Animator sign = Toggle("Sign", "closePopup"), other = Toggle("Other", "closePopup");
        // The popup action links the popup to Sign's object, so closing it fires closePopup only
        // on Sign; Other stays false.
        Put(sign.gameObject, "ActionSetUIPopup", "Text='op_securiser' AvatarName='Expert'");
        Host.PointerClick(sign.gameObject);
        Assert.Equal("Sécurisez la zone de travail.", Game.PopUp.m_PopUpText.text);
        Assert.True(Game.PopUp.m_avatarUI[1].activeSelf);
        Assert.True(Game.PopUp.EndButton.activeSelf);
        Ends(1);
        Assert.True(sign.GetBool("On"));
        Assert.False(other.GetBool("On"));
    }

    [Fact]
    public void ShowObjectMenuBuildsTheMenuAndAButtonHidesItAndRunsItsAction()
    {
        Game.PlayMission(Mission);
        Ends(3);
        Host.PointerClick(Find("3D/balisage"));
        Host.PointerClick(Find("3D/vehicule/cle"));
        // The menu opens one frame after the click on the key.
        Host.RunFrames(1);
        Assert.Equal(UIWindow.WindowState.Open, Game.Menu.windowState);
        Assert.StartsWith("Que faire avec", Game.Menu.PropositionText.text);
        // Response 1 is the "Outils" submenu. Clicking it keeps the menu open and relabels the
        // same button with the submenu's entry.
        GameObject response = Game.Menu.ResponseTextList[1].gameObject;
        Assert.Equal("Outils", response.GetComponent<UnityEngine.UI.Text>().text);
        Host.PointerClick(response);
        Assert.Equal(UIWindow.WindowState.Open, Game.Menu.windowState);
        Assert.Equal("Prendre la clé", response.GetComponent<UnityEngine.UI.Text>().text);
        // Clicking that entry closes the menu and runs its action, which validates the first
        // activity of the second operation.
        Host.PointerClick(response);
        Assert.Equal(UIWindow.WindowState.Close, Game.Menu.windowState);
        Assert.Equal(VEVHActivity.Status.Valid, Activity(0, 1, 0).m_status);
        Assert.Empty(Errors());
    }

    [Fact]
    public void ShowObjectMenuInApprentissageShowsTheCoachPopUpFirst()
    {
        Game.PlayMission(Apprentissage);
        // In this mode the first click on the key opens a coaching popup instead of the menu;
        // popupInfo then opens the menu.
        Host.PointerClick(Find("3D/vehicule/cle"));
        Assert.Equal(UIWindow.WindowState.Close, Game.Menu.windowState);
        Assert.Equal("Choisissez une action sur la clé.", Game.PopUp.infoText.text);
        Game.PopUp.popupInfo();
        Assert.Equal(UIWindow.WindowState.Open, Game.Menu.windowState);
    }

    [Fact]
    public void MenuPathsShareSubmenusByTheirFirstSegment()
    {
        Game.PlayMission(Mission);
        var box = new GameObject("Box");
        Put(box, "ActionShowObjectMenu", "");
        foreach (string path in new[] { "Outils/Cle", "Outils/Pince/Serrer", "Ouvrir" })
            Put(box, "ActionInvertAnimatorBool", "objetPath='3D' variableName='" + path + "' description='" + path + "'", "menu");
        Host.PointerClick(box);
        // Looks up a response button by its visible text, translated through TextManager, so
        // labels are matched as displayed.
        System.Func<string, GameObject> button = t => Game.Menu.ResponseTextList.Select(b => b.gameObject).First(b => b.GetComponent<UnityEngine.UI.Text>().text == TextManager.GetText(t));
        Host.PointerClick(button("Outils"));
        Host.PointerClick(button("Pince"));
        Host.PointerClick(button("Serrer"));
        // Only the chosen leaf runs; the sibling "Outils/Cle" bool is untouched.
        Assert.True(Game.World.GetBool("Outils/Pince/Serrer"));
        Assert.False(Game.World.GetBool("Outils/Cle"));
    }
}

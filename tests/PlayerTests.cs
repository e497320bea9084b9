using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.VR;
using Xunit;

/// <summary>Cameras and the player avatar (F1 to F7) on a scene built here: the third-person rig's
/// pivot is turned half round, so the rig's auto-return (look angle = avatar yaw - 180) puts the
/// camera behind the avatar.</summary>
public abstract class PlayerScene : EngineTest
{
    public class FarMode : PlayerMode { public FarMode() { DistanceToInteractObject = 6; } public override void Apply(Character c) { } }

    protected Transform Canvas;
    protected GameObject View, Rig, Coffre, Servante, Joystick;
    protected CameraManager Cams { get { return CameraManager.Instance; } }
    protected ThirdPersonPlayerCamera Third { get { return Cams.GetPlayerCamera<ThirdPersonPlayerCamera>(); } }
    protected Character Player { get { return CharacterManager.Instance.PlayerCharacter; } }
    protected Transform Avatar { get { return Player.transform; } }
    protected Transform Cam { get { return Third.playerCamera.transform; } }

    protected void Scene()
    {
        Host.SetScreenSize(800, 600);
        Host.mousePosition = new Vector3(700, 500);
        Host.Build(() =>
        {
            new GameObject("Managers", typeof(EventSystem), typeof(GUIManager));
            Canvas = Game.Ui("Canvas", null, typeof(Canvas)).transform;
            var fade = Game.Ui("Fade", Canvas).AddComponent<Fade>();
            fade.fadeImage = Game.Ui("Image", fade.transform, typeof(Image)).GetComponent<Image>();
            fade.fadeImage.color = Color.clear;
            fade.fadeImage.gameObject.SetActive(false);
            var cams = new GameObject("Cameras").AddComponent<CameraManager>();
            View = new GameObject("ViewCamera", typeof(Camera), typeof(ViewPlayerCamera));
            Rig = new GameObject("ThirdPersonCamera", typeof(ThirdPersonPlayerCamera));
            var pivot = new GameObject("Pivot").transform;
            pivot.SetParent(Rig.transform, false);
            pivot.localRotation = Quaternion.Euler(0, 180, 0);
            new GameObject("Camera", typeof(Camera)).transform.SetParent(pivot, false);
            cams.allPlayerCameras.Add(View);
            cams.allPlayerCameras.Add(Rig);
            Coffre = new GameObject("Camera_Coffre", typeof(Camera));
            Servante = new GameObject("Camera_Servante", typeof(Camera));
            new GameObject("Input").AddComponent<InputManager>().characterJoystick = Joystick = new GameObject("Joystick");
            new GameObject("Characters").AddComponent<CharacterManager>().playerPrefab = Host.Prefab("mario", go =>
            {
                go.tag = "Player";
                go.AddComponent<Rigidbody>();
                var character = go.AddComponent<CharacterVEVH>();
                character.personCharacter = go.AddComponent<PersonCharacter>();
                var controller = go.AddComponent<ThirdPersonPlayerCharacterController>();
                controller.character = character;
                controller.agent = go.AddComponent<NavMeshAgent>();
            });
            var point = new GameObject("Atelier").AddComponent<SpawnPoint>();
            point.id = "atelier";
            point.transform.SetParent(new GameObject("Spawns", typeof(SpawnManager)).transform);
            point.transform.position = new Vector3(5, 0, 5);
            point.transform.rotation = Quaternion.Euler(0, 90, 0);
        });
    }

    protected void Create(float yaw = 0, Vector3 at = default(Vector3))
    {
        CharacterManager.Instance.CreatePlayerCharacter<ThirdPersonPlayerMode>(at, Quaternion.Euler(0, yaw, 0));
        Host.Frame();
    }

    protected string[] Active() { return new[] { View, Rig, Coffre, Servante }.Where(g => g.activeSelf).Select(g => g.name).ToArray(); }

    protected GameObject Panel(int layer)
    {
        var go = Game.Ui("Panel", Canvas, typeof(Image));
        go.layer = layer;
        ((RectTransform)go.transform).sizeDelta = new Vector2(100, 100);
        go.transform.position = Host.mousePosition;
        return go;
    }

    protected static Vector3 Flat(Vector3 v) { v.y = 0; return v.normalized; }

}

public class PlayerCameraTests : PlayerScene
{
    [Fact]
    public void CameraManagerSwitchesAndBringsBackTheRememberedCamera()
    {
        Scene();
        Assert.Equal(new[] { "ViewCamera" }, Active());
        Create();
        Assert.Equal(new[] { "ThirdPersonCamera" }, Active());
        Cams.MemCurrentCamera();
        Cams.SelectCamera("Camera_Coffre");
        Assert.Equal(new[] { "Camera_Coffre" }, Active());
        Assert.Equal("Camera", Cams.GetMemCurrentCameraName());
        Cams.SelectMemCamera();
        Assert.Equal(new[] { "ThirdPersonCamera" }, Active());
        Assert.Same(Third.playerCamera, Cams.currentCamera);
        Cams.EnableCamera("Camera_Servante");
        Assert.Equal(new[] { "ThirdPersonCamera", "Camera_Servante" }, Active());
        Cams.DisableCamera("Camera_Servante");
        Cams.MemCurrentCamera();
        Cams.ResetMemCamera();
        Cams.SelectMemCamera();
        Assert.Equal(new[] { "ThirdPersonCamera" }, Active());
        Assert.Empty(Errors());
    }

    [Fact]
    public void OnlyOnePlayerOrSceneCameraIsActiveAfterASwitch()
    {
        Scene();
        Create();
        Cams.SelectCamera("Camera_Servante");
        Cams.EnableCamera("Camera_Coffre");
        Cams.SelectCamera<ViewPlayerCamera>();
        Assert.Equal(new[] { "ViewCamera" }, Active());
        Cams.EnableCamera("Camera_Coffre");
        Cams.SelectCamera("Camera_Servante");
        Assert.Equal(new[] { "Camera_Servante" }, Active());
        GameObject extra = null;
        Host.Build(() => extra = new GameObject("Extra", typeof(Camera), typeof(AddToCameraManager)));
        Assert.False(extra.activeSelf);
        Cams.SelectCamera("Extra");
        Assert.Equal(new[] { "Extra" }, Camera.allCameras.Select(c => c.name).ToArray());
    }

    [Fact]
    public void ACameraAddedBeforeTheManagerAwakesIsKept()
    {
        GameObject early = null;
        Host.Build(() => { early = new GameObject("Early", typeof(Camera), typeof(AddToCameraManager)); new GameObject("Cameras", typeof(CameraManager)); });
        Assert.False(early.activeSelf);
        CameraManager.Instance.SelectCamera("Early");
        Assert.True(early.activeSelf);
    }

    [Fact]
    public void FadeSwitchesTheCameraOnceTheScreenIsCovered()
    {
        Scene();
        Create();
        Image cover = Fade.Instance.fadeImage;
        Cams.SelectCamera("Camera_Coffre", 0.5f);
        Host.RunFor(0.25f);
        Assert.Empty(Active());
        Assert.InRange(cover.color.a, 0.3f, 0.7f);
        Host.RunFor(0.3f);
        Assert.Equal(new[] { "Camera_Coffre" }, Active());
        Host.RunFor(1.1f);
        Assert.Equal(0f, cover.color.a);
        Assert.False(cover.gameObject.activeSelf);
    }

    [Fact]
    public void CheckCameraAndGetCurrentCameraFollowThePlayerCamera()
    {
        Scene();
        var seen = new System.Collections.Generic.List<Camera>();
        Canvas world = null;
        Host.Build(() =>
        {
            new GameObject("Check").AddComponent<CheckCamera>().OnNewCameraEvent.AddListener(seen.Add);
            world = new GameObject("World", typeof(Canvas), typeof(GetCurrentCamera)).GetComponent<Canvas>();
        });
        Host.RunFrames(2);
        Assert.Null(world.worldCamera);
        Create();
        Host.Frame();
        Assert.Equal(new[] { View.GetComponent<Camera>(), Third.playerCamera }, seen);
        Assert.Same(Third.playerCamera, world.worldCamera);
    }
}

public class PlayerCursorTests : PlayerScene
{
    [Fact]
    public void TheFirstCursorElementHoldingTheHoveredLayerWinsElseTheDefault()
    {
        Scene();
        Texture2D a = new Texture2D(1, 1), b = new Texture2D(2, 2);
        Host.Build(() => new GameObject("Cursor").AddComponent<CursorManager>().cursorElements = new System.Collections.Generic.List<CursorElement>
        {
            new CursorElement { layers = 1 << 8, image = a }, new CursorElement { layers = (1 << 8) | (1 << 5), image = b }
        });
        GameObject panel = Panel(8);
        Host.Frame();
        Assert.Same(a, Cursor.texture);
        panel.layer = 5;
        Host.Frame();
        Assert.Same(b, Cursor.texture);
        panel.layer = 0;
        Host.Frame();
        Assert.Null(Cursor.texture);
    }

    [Fact]
    public void VrCameraBuildsAndRemovesItsRigAndTheRadialShowsOverClickableUi()
    {
        VRSettings.enabled = true;
        Scene();
        GameObject eye = null;
        Host.Build(() =>
        {
            eye = new GameObject("Eye", typeof(Camera), typeof(VRCameraBehaviour));
            new GameObject("Cursor").AddComponent<CursorManager>().clickableLayer = 1 << 5;
        });
        Assert.True(Cursor.lockState == CursorLockMode.Locked && !Cursor.visible);
        GameObject rig = eye.transform.GetChild(0).gameObject;
        Assert.Same(rig, VRCameraBehaviour.selectionRadial.gameObject);
        Assert.Same(rig, VRCameraBehaviour.reticle.gameObject);
        GameObject panel = Panel(5);
        Host.RunFrames(2);
        Assert.True(VRCameraBehaviour.selectionRadial.IsSelectionRadialActive);
        panel.layer = 0;
        Host.Frame();
        Assert.False(VRCameraBehaviour.selectionRadial.IsSelectionRadialActive);
        GameObject eye2 = new GameObject("Eye2", typeof(Camera), typeof(VRCameraBehaviour));
        eye.SetActive(false);
        Host.RunFrames(2);
        Assert.True(rig == null);
        Assert.Same(eye2.transform.GetChild(0).gameObject, VRCameraBehaviour.reticle.gameObject);
        eye2.SetActive(false);
        Host.RunFrames(2);
        Assert.Equal(0, eye2.transform.childCount);
        Assert.Empty(Errors());
    }
}

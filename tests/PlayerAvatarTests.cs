/*
 * Tests the player avatar in third-person mode: spawning, axis movement relative to the camera,
 * MoveTo and TeleportTo, input blocking over UI, the PersonCharacter body's sit, crouch and jump,
 * camera follow, zoom and wall clipping, delayed auto-return, tutorial arrows, and
 * distance-limited mode switching. Each test builds the scene with Scene and spawns the player
 * with Create from PlayerScene, then drives input and time through Host.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.VR;
using Xunit;

public class PlayerAvatarTests : PlayerScene
{
    [Fact]
    public void CreatePlayerCharacterPlacesTheAvatarInThirdPersonMode()
    {
        Scene();
        // Spawns the clone at (1, 0, 2) in ThirdPersonPlayerMode, with the third-person controller
        // as playerController and the avatar as the camera's target.
        Create(90, new Vector3(1, 0, 2));
        Assert.Equal("mario(Clone)", Player.name);
        Assert.True(Player.gameObject.activeInHierarchy);
        Assert.Equal(new Vector3(1, 0, 2), Avatar.position);
        Assert.IsType<ThirdPersonPlayerMode>(PlayerModeManager.currentMode);
        Assert.Same(Player.GetController<ThirdPersonPlayerCharacterController>(), Player.playerController);
        Assert.Same(Avatar, Third.Target);
        // ThirdPersonCamera is the only active camera.
        Assert.Equal(new[] { "ThirdPersonCamera" }, Active());
    }

    [Fact]
    public void AxesMoveTheAvatarAlongTheCameraAndRunDoublesTheSpeed()
    {
        Scene();
        Create(90);
        Host.SetAxis("Vertical", 1);
        // Two warm-up frames pass before measuring. Over one second, vertical axis 1 moves the
        // avatar 0.5 units, checked to two decimals.
        Host.RunFrames(2);
        Vector3 p = Avatar.position;
        Host.RunFor(1);
        Assert.Equal(0.5f, (Avatar.position - p).magnitude, 2);
        p = Avatar.position;
        Host.Frame();
        // Both the step and the avatar's facing follow the camera's flattened forward direction.
        Assert.True(Vector3.Dot(Flat(Avatar.position - p), Flat(Cam.forward)) > 0.99f);
        Assert.True(Vector3.Dot(Flat(Cam.forward), Avatar.forward) > 0.99f);
        // Holding Run doubles the speed to about 1 unit per second, checked to one decimal.
        CrossPlatformInputManager.SetButtonDown("Run");
        Host.RunFrames(2);
        p = Avatar.position;
        Host.RunFor(1);
        Assert.Equal(1f, (Avatar.position - p).magnitude, 1);
        // Removing the rig from the camera list mid-play raises no errors.
        Cams.allPlayerCameras.Remove(Rig);
        Host.RunFrames(2);
        Assert.Empty(Errors());
    }

    [Fact]
    public void MoveToReachesTheTargetAndCallsBackTeleportToPlacesTheAvatar()
    {
        Scene();
        Create();
        bool arrived = false;
        Player.playerController.MoveTo(new Vector3(0, 0, 6), () => arrived = true);
        // MoveTo's callback must fire within 900 frames; afterwards the avatar stays still within
        // 1.5 units of the target.
        Assert.True(Host.RunUntil(() => arrived, 900));
        Host.RunFrames(2);
        Vector3 p = Avatar.position;
        Host.RunFrames(5);
        Assert.Equal(p, Avatar.position);
        Assert.True(Vector3.Distance(p, new Vector3(0, 0, 6)) < 1.5f);
        // TeleportTo places the avatar at once and sets yaw to 45 degrees when given a rotation.
        // The position still holds after five frames.
        Player.playerController.TeleportTo(new Vector3(2, 0, 2));
        Assert.Equal(new Vector3(2, 0, 2), Avatar.position);
        Player.playerController.TeleportTo(new Vector3(3, 0, 3), Quaternion.Euler(0, 45, 0));
        Assert.Equal(45f, Avatar.eulerAngles.y, 3);
        Host.RunFrames(5);
        Assert.Equal(new Vector3(3, 0, 3), Avatar.position);
    }

    [Fact]
    public void CanMoveOffKeepsTheAgentFromTakingTheAvatarThere()
    {
        Scene();
        Create();
        // With canMove off, the joystick is hidden and MoveTo neither calls back nor moves the
        // avatar beyond z 1.01 in 20 frames.
        Player.playerController.canMove = false;
        Assert.False(Joystick.activeSelf);
        bool arrived = false;
        Player.playerController.MoveTo(new Vector3(0, 0, 6), () => arrived = true);
        Host.RunFrames(20);
        Assert.False(arrived);
        Assert.True(Avatar.position.z <= 1.01f);
    }

    [Fact]
    public void TheAvatarStopsOverUiOrWhileTypingButNotOverIgnoredUiOrA3DObject()
    {
        Scene();
        Create();
        Host.SetAxis("Vertical", 1);
        Host.RunFrames(3);
        // The avatar stops while the pointer is over the UI panel.
        GameObject panel = Panel(5);
        Host.RunFrames(2);
        Vector3 p = Avatar.position;
        Host.RunFrames(5);
        Assert.Equal(p, Avatar.position);
        // Pointing at a 3D wall instead lets it walk again, more than 0.4 units in one second.
        Host.mousePosition = new Vector3(100, 100);
        Ray ray = Cams.currentCamera.ScreenPointToRay(Host.mousePosition);
        new GameObject("Wall", typeof(BoxCollider)).transform.position = ray.origin + ray.direction * 5;
        Host.RunFor(1);
        Assert.True(Avatar.position.z > p.z + 0.4f);
        Host.mousePosition = panel.transform.position;
        Host.RunFrames(2);
        p = Avatar.position;
        // Moving the panel to the Ignore Raycast layer lets it walk again even with the pointer
        // over the panel.
        panel.layer = LayerMask.NameToLayer("Ignore Raycast");
        Host.RunFor(1);
        Assert.True(Avatar.position.z > p.z + 0.4f);
        var field = Game.Ui("Field", Canvas, typeof(InputField));
        // While an input field is selected, the avatar stops.
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(field);
        Host.RunFrames(2);
        p = Avatar.position;
        Host.RunFrames(5);
        Assert.Equal(p, Avatar.position);
    }

    [Fact]
    public void PersonCharacterSitsStillCrouchesUnderARoofAndJumpsFromTheGround()
    {
        PersonCharacter body = null;
        BoxCollider roof = null;
        Host.Build(() =>
        {
            // The ground sits just below the body. The roof is disabled and sits at height 1.5,
            // above a crouched body but within a standing one.
            new GameObject("Ground", typeof(BoxCollider)).transform.position = new Vector3(0, -0.45f, 0);
            var go = new GameObject("Body");
            go.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { defaultState = "Grounded" };
            body = go.AddComponent<PersonCharacter>();
            body.advancedSettings.canJump = body.advancedSettings.canCrunch = true;
            roof = new GameObject("Roof").AddComponent<BoxCollider>();
            roof.transform.position = new Vector3(0, 1.5f, 0);
            roof.enabled = false;
        });
        var rb = body.GetComponent<Rigidbody>();
        var capsule = body.GetComponent<CapsuleCollider>();
        var anim = body.GetComponent<Animator>();
        VRSettings.enabled = true;
        // With VR enabled, a seated body ignores Move, stays at the origin and has its capsule
        // disabled.
        body.Sit(true);
        body.Move(Vector3.forward);
        Host.RunFrames(3);
        Assert.Equal(Vector3.zero, body.transform.position);
        Assert.False(capsule.enabled);
        // Standing up restores the capsule, clears Sit and sets FreezeRotation; by then VR
        // tracking has been recentred twice.
        body.Sit(false);
        Assert.True(capsule.enabled && anim.GetBool("Sit") == false && rb.constraints == RigidbodyConstraints.FreezeRotation);
        Assert.Equal(2, InputTracking.recenterCount);
        // Crouching halves the capsule height from 2 to 1 and sets the Crouch flag; releasing the
        // crouch restores 2.
        body.Move(Vector3.zero, true);
        Assert.Equal(1f, capsule.height);
        Assert.True(anim.GetBool("Crouch"));
        body.Move(Vector3.zero);
        Assert.Equal(2f, capsule.height);
        body.Move(Vector3.zero, true);
        // With the roof enabled overhead, releasing the crouch keeps the height at 1.
        roof.enabled = true;
        body.Move(Vector3.zero);
        Assert.Equal(1f, capsule.height);
        roof.enabled = false;
        // Jumping from the ground sets the vertical velocity to jumpPower and clears OnGround.
        body.Move(Vector3.zero, false, true);
        Assert.Equal(body.advancedSettings.jumpPower, rb.velocity.y);
        Assert.False(anim.GetBool("OnGround"));
        Host.Frame();
        // A second jump request while airborne does not reset the velocity, which falls below
        // jumpPower.
        body.Move(Vector3.zero, false, true);
        Host.Frame();
        Assert.True(rb.velocity.y < body.advancedSettings.jumpPower);
    }

    [Fact]
    public void ThirdPersonCameraFollowsZoomsWithinLimitsAndClipsOnWalls()
    {
        Scene();
        Create();
        Player.playerController.TeleportTo(new Vector3(3, 0, 4));
        Host.RunFor(6);
        // After six seconds the rig has followed the avatar to within 0.05 units.
        Assert.True(Vector3.Distance(Rig.transform.position, Avatar.position) < 0.05f);
        // One frame of scroll +5 zooms in to the -3 limit, and one frame of -5 zooms out to the -6
        // limit.
        Host.SetAxis("ScrollWheel", 5);
        Host.Frame();
        Host.SetAxis("ScrollWheel", 0);
        Host.RunFor(2);
        Assert.Equal(-3f, Cam.localPosition.z, 2);
        Host.SetAxis("ScrollWheel", -5);
        Host.Frame();
        Host.SetAxis("ScrollWheel", 0);
        Host.RunFor(3);
        Assert.Equal(-6f, Cam.localPosition.z, 2);
        // A wall halfway between the pivot and the camera pulls the camera in to between 1.5 and 3
        // units.
        new GameObject("Wall", typeof(BoxCollider)).transform.position = Vector3.Lerp(Cam.parent.position, Cam.position, 0.5f);
        Host.RunFor(1);
        Assert.InRange(-Cam.localPosition.z, 1.5f, 3f);
    }

    [Fact]
    public void AutoReturnChangesAreIgnoredDuringItsWait()
    {
        Scene();
        Create();
        // The false set during the one-second delay does not apply before the delay ends; by 1.1 s
        // the value reads false.
        Third.SetHorizontalAutoReturn(true, 1);
        Third.SetHorizontalAutoReturn(false);
        Assert.True(Third.GetHorizontalAutoReturn());
        Host.RunFor(0.9f);
        Assert.True(Third.GetHorizontalAutoReturn());
        Host.RunFor(0.2f);
        Assert.False(Third.GetHorizontalAutoReturn());
        // Without a delay, true followed by false leaves false at once.
        Third.SetHorizontalAutoReturn(true);
        Third.SetHorizontalAutoReturn(false);
        Assert.False(Third.GetHorizontalAutoReturn());
    }

    [Fact]
    public void TutoShowsArrowsAndTeleportsThePlayerToASpawnPoint()
    {
        Scene();
        Create();
        TutoSpecificObjectActiv tuto = null;
        Host.Build(() =>
        {
            tuto = new GameObject("Tuto").AddComponent<TutoSpecificObjectActiv>();
            tuto.Fleche1 = new GameObject("Fleche1");
            tuto.Fleche2 = new GameObject("Fleche2");
            tuto.balisage = new GameObject("balisage");
        });
        // Although the arrows are created active, they are inactive after the build.
        Assert.False(tuto.Fleche1.activeSelf || tuto.Fleche2.activeSelf);
        tuto.AfficheFleche1();
        Assert.True(tuto.Fleche1.activeSelf);
        // Showing arrow 2 hides arrow 1.
        tuto.AfficheFleche2();
        Assert.True(!tuto.Fleche1.activeSelf && tuto.Fleche2.activeSelf);
        tuto.HideAllFleche();
        tuto.HideBalisage();
        Assert.False(tuto.Fleche2.activeSelf || tuto.balisage.activeSelf);
        // The atelier spawn point places the avatar at (5, 0, 5) with the camera facing +x. It
        // also turns on auto-return, which reads false 0.6 s later.
        tuto.TeleportPlayer("atelier");
        Host.RunFor(1.5f);
        Assert.Equal(new Vector3(5, 0, 5), Avatar.position);
        Assert.True(Vector3.Dot(Flat(Cam.forward), Vector3.right) > 0.99f);
        Assert.True(Third.GetHorizontalAutoReturn());
        Host.RunFor(0.6f);
        Assert.False(Third.GetHorizontalAutoReturn());
    }

    [Fact]
    public void CanInteractNeedsTheAvatarWithinTheCurrentModeDistance()
    {
        Scene();
        Create();
        GameObject Switch(string mode, float z)
        {
            // Builds a click-triggered ActionChangeMode that uses the player mode and targets the
            // named mode, on an object placed at depth z.
            var action = ScriptableObject.CreateInstance<ActionChangeMode>();
            action.Init(new List<ActionCYRAVIK.TypeDeclencheur> { ActionCYRAVIK.TypeDeclencheur.click }, new List<ActionCYRAVIK.TypeDeclencheur>(), "", 0, mode);
            action.UsePlayerMode = true;
            GameObject go = null;
            Host.Build(() => { go = new GameObject(mode); go.transform.position = new Vector3(0, 0, z); go.AddComponent<GameObjectAction>().Init(action); });
            return go;
        }
        // FarMode is named by its assembly-qualified name at z 4, and ThirdPersonPlayerMode by its
        // short name at z 7.
        GameObject far = Switch(typeof(FarMode).AssemblyQualifiedName, 4), back = Switch("ThirdPersonPlayerMode", 7);
        PlayerMode third = PlayerModeManager.currentMode;
        // From the spawn point the far object is out of reach, so the mode does not change; after
        // a teleport to z 1.5, 2.5 units away, the same click switches to FarMode.
        Host.PointerClick(far);
        Assert.Same(third, PlayerModeManager.currentMode);
        Player.playerController.TeleportTo(new Vector3(0, 0, 1.5f));
        Host.PointerClick(far);
        Assert.IsType<FarMode>(PlayerModeManager.currentMode);
        // From z 1.5, the back object 5.5 units away is accepted under FarMode but refused once
        // third-person mode is current.
        Host.PointerClick(back);
        third = Assert.IsType<ThirdPersonPlayerMode>(PlayerModeManager.currentMode);
        Host.PointerClick(back);
        Assert.Same(third, PlayerModeManager.currentMode);
    }
}

/*
 * Reads two virtual axes and a run button, picks walking or running, and with axis input and a
 * third-person camera moves the character relative to that camera, turning the agent off and
 * camera auto-return on. Without input or without such a camera it returns false so the base class
 * follows the agent path instead.
 */
using UnityEngine;

[AddComponentMenu("CYRAVIK/Characters/ThirdPersonPlayerCharacterController")]
public class ThirdPersonPlayerCharacterController : PlayerCharacterController
{
    public string horizontalAxisName = "Horizontal";
    public string verticalAxisName = "Vertical";
    public string runButtonName = "Run";

    protected override bool ManageKeyBoardInput()
    {
        float h = 0;
        float v = 0;
        // A nonzero virtual axis value, such as from the on-screen joystick, wins over GetAxis.
        if (CrossPlatformInputManager.VirtualAxisReference(horizontalAxisName) != null)
        {
            if (CrossPlatformInputManager.VirtualAxisReference(horizontalAxisName).value != 0)
            {
                h = CrossPlatformInputManager.VirtualAxisReference(horizontalAxisName).value;
            }
            else
            {
                h = CrossPlatformInputManager.GetAxis(horizontalAxisName);
            }
        }
        else
        {
            h = CrossPlatformInputManager.GetAxis(horizontalAxisName);
        }
        if (CrossPlatformInputManager.VirtualAxisReference(verticalAxisName) != null)
        {
            if (CrossPlatformInputManager.VirtualAxisReference(verticalAxisName).value != 0)
            {
                v = CrossPlatformInputManager.VirtualAxisReference(verticalAxisName).value;
            }
            else
            {
                v = CrossPlatformInputManager.GetAxis(verticalAxisName);
            }
        }
        else
        {
            v = CrossPlatformInputManager.GetAxis(verticalAxisName);
        }
        // The run button forces running; with an agent, more than 2 units left runs and less
        // walks; otherwise walks.
        if (CrossPlatformInputManager.GetButton(runButtonName))
        {
            character.personCharacter.Walk(false);
        }
        else if (agent.enabled)
        {
            if (agent.remainingDistance > 2)
            {
                character.personCharacter.Walk(false);
            }
            else
            {
                character.personCharacter.Walk(true);
            }
        }
        else
        {
            character.personCharacter.Walk(true);
        }
        // With no input, camera auto-return is turned off and control passes to the agent, as it
        // does without a third-person camera to steer by.
        if ((h == 0 && v == 0) || CameraManager.Instance.GetPlayerCamera<ThirdPersonPlayerCamera>() == null)
        {
            if (CameraManager.Instance.GetPlayerCamera<ThirdPersonPlayerCamera>() != null)
            {
                if (CameraManager.Instance.GetPlayerCamera<ThirdPersonPlayerCamera>().GetHorizontalAutoReturn())
                {
                    CameraManager.Instance.GetPlayerCamera<ThirdPersonPlayerCamera>().SetHorizontalAutoReturn(false, 0);
                }
            }
            return false;
        }
        else
        {
            // Turned off so the path no longer competes with direct input.
            agent.enabled = false;
        }
        // Forward motion comes only from the vertical axis, rotation from the horizontal.
        isMoving = (v != 0);
        isRotating = (h != 0);
        // Scale zeroes y and normalizing restores length: a camera looking along (0,-0.6,0.8)
        // gives (0,0,1).
        Vector3 cameraForward = Vector3.Scale(CameraManager.Instance.GetPlayerCamera<ThirdPersonPlayerCamera>().playerCamera.transform.forward, new Vector3(1, 0, 1)).normalized;
        // Both axes at 1 give a length near 1.41, which ConvertMoveInput normalizes back to 1.
        Vector3 move = v * cameraForward + h * CameraManager.Instance.GetPlayerCamera<ThirdPersonPlayerCamera>().playerCamera.transform.right;
        character.personCharacter.Move(move);
        // Auto-return stays on only while the player steers.
        CameraManager.Instance.GetPlayerCamera<ThirdPersonPlayerCamera>().SetHorizontalAutoReturn(true, 0);
        return true;
    }
}

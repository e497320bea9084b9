using UnityEngine;

/// <summary>
/// The player's camera seen through the avatar's eyes.
/// </summary>
[RequireComponent(typeof(Camera))]
public class FirstPersonPlayerCamera : MonoBehaviour, IPlayerCamera
{
    public Component component { get { return this; } }
    public Camera playerCamera { get { return GetComponent<Camera>(); } }
}

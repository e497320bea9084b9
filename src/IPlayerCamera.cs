using UnityEngine;

/// <summary>
/// A camera that CameraManager can select for the player.
/// </summary>
public interface IPlayerCamera
{
    Component component { get; }
    Camera playerCamera { get; }
}

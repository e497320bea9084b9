/*
 * Default player camera that CameraManager selects on Awake; exposes its own required Camera.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class ViewPlayerCamera : MonoBehaviour, IPlayerCamera
{
    public Component component { get { return this; } }
    public Camera playerCamera { get { return GetComponent<Camera>(); } }
}

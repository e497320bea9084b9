/*
 * Each frame, points this canvas's world camera at the current player camera when that camera is a
 * third-person or first-person player camera. With other camera kinds, or with no CameraManager,
 * the canvas is left unchanged.
 */
using UnityEngine;

[RequireComponent(typeof(Canvas))]
public class GetCurrentCamera : MonoBehaviour{

    Canvas _canvas;
    void Awake()
    {
        _canvas = GetComponent<Canvas>();
    }
	void Update () {

        if (CameraManager.Instance != null)
        {
            if (CameraManager.Instance.currentPlayerCamera is ThirdPersonPlayerCamera || CameraManager.Instance.currentPlayerCamera is FirstPersonPlayerCamera)
            {
                if (CameraManager.Instance.currentPlayerCamera.playerCamera != _canvas.worldCamera)
                {
                    _canvas.worldCamera = CameraManager.Instance.currentPlayerCamera.playerCamera;
                }
            }
        }
    }
}

/*
 * Watches CameraManager each frame and raises OnNewCameraEvent whenever the camera in use differs
 * from the last one reported. The player camera's camera is preferred; the general current camera
 * is used only when no player camera is set. OnEnable forgets the last camera, so a re-enabled
 * component reports the current one again on its next Update.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class CheckCamera : MonoBehaviour
{
  [Serializable]
  public class CameraEvent : UnityEvent<Camera> { }

  [SerializeField]
  public CameraEvent OnNewCameraEvent;

  Camera m_currentCamera;

  void OnEnable()
  {
    m_currentCamera = null;
  }

  void Update()
  {
    if (CameraManager.Instance != null)
    {
      if(CameraManager.Instance.currentPlayerCamera != null)
      {
        // Any change is reported, including a change to null.
        if (CameraManager.Instance.currentPlayerCamera.playerCamera != m_currentCamera)
        {
          m_currentCamera = CameraManager.Instance.currentPlayerCamera.playerCamera;
          OnNewEventCamera(m_currentCamera);
        }
      }
      else if (CameraManager.Instance.currentCamera != m_currentCamera)
      {
        m_currentCamera = CameraManager.Instance.currentCamera;
        OnNewEventCamera(m_currentCamera);
      }
    }
  }

  void OnNewEventCamera(Camera camera)
  {
    if (OnNewCameraEvent != null)
      OnNewCameraEvent.Invoke(camera);
  }
}

/*
 * Switches which camera is active in the scene. Player rigs listed in allPlayerCameras carry an
 * IPlayerCamera component and are shown or hidden by activating their GameObject. Every other
 * camera that Init finds goes into m_allCameras and is toggled by name. The SelectCamera overloads
 * first deactivate the current player rig and all registered cameras, then activate one and record
 * it in m_currentCamera, which currentCamera exposes. MemCurrentCamera and SelectMemCamera save
 * and restore that record. Init must run before any selection, as Awake does, so that m_allCameras
 * is filled before DisableAllCamera walks it.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("CYRAVIK/Manager3d/CameraManager")]
public class CameraManager : MonoBehaviour
{
	#region INTERNAL_CLASS

	/// <summary>
	/// Pairs a camera's GameObject, which is what gets activated or deactivated, with its Camera. A
	/// new instance is built on every selection, so two instances for the same camera are still
	/// different references.
	/// </summary>
	public class ApplictionCamera
	{
		public GameObject cameraGameObject { get; private set; }
		public Camera camera { get; private set; }

		public ApplictionCamera(GameObject cameraGameObject, Camera camera)
		{
			this.cameraGameObject = cameraGameObject;
			this.camera = camera;
		}
	}

	#endregion INTERNAL_CLASS

	#region PRIVATE_VARIABLE

	/// <summary>
	/// Found lazily by the Instance getter on first access.
	/// </summary>
	private static CameraManager _instance;

	private string m_cameraName = null;

	private ApplictionCamera m_memCamera;
	private ApplictionCamera m_currentCamera;

	#endregion PRIVATE_VARIABLE

	#region PUBLIC_VARIABLE

	/// <summary>
	/// Each entry must carry an IPlayerCamera component, because Init and the typed SelectCamera
	/// read it without a null check.
	/// </summary>
	public List<GameObject>	allPlayerCameras = new List<GameObject>();

	#endregion PUBLIC_VARIABLE


	#region PUBLIC_ACCESSORS

	public static CameraManager Instance {
		get {
			if (_instance == null)
			{
				_instance = FindObjectOfType<CameraManager>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Set only by SelectCamera&lt;T&gt;. The name-based selection leaves it pointing at the rig it
	/// has just deactivated.
	/// </summary>
	public IPlayerCamera currentPlayerCamera { get; private set; }

	/// <summary>
	/// Holds only non-player cameras, filled by Init and AddCamera. Name lookups return the first
	/// match.
	/// </summary>
	private List<Camera> m_allCameras = new List<Camera>();
	/// <summary>
	/// Returns null until a camera has been selected.
	/// </summary>
	public Camera currentCamera
	{
		get
		{
			if (m_currentCamera != null)
			{
				return m_currentCamera.camera;
			}
			return null;
		}
	}

	#endregion PUBLIC_ACCESSORS

	#region PUBLIC_METHODS

	public void Init(bool disableCamera = false)
	{
		// Camera.allCameras lists only enabled cameras, so cameras disabled at this point are
		// managed only when AddCamera registered them.
		List<Camera> allAppsCameras = new List<Camera>(Camera.allCameras);

		// Removing each rig's own Camera keeps DisableAllCamera from touching player rigs, which
		// are handled through their GameObjects instead.
		foreach (GameObject playerCamera in allPlayerCameras)
		{
			Camera cam = allAppsCameras.Find(item => playerCamera.GetComponent<IPlayerCamera>().playerCamera == item);
			allAppsCameras.Remove(cam);
			if (disableCamera)
			{
				playerCamera.gameObject.SetActive(false);
			}
		}
		// AddRange appends, so calling Init twice registers the same cameras twice.
		m_allCameras.AddRange(allAppsCameras);
		DisableAllCamera();
	}
	/// <summary>
	/// Only one view stays active. The previous rig and all registered cameras are shut off before
	/// the rig of type T is looked up.
	/// </summary>
	public void SelectCamera<T>() where T : class, IPlayerCamera
	{
		// Currently used camera
		if (currentPlayerCamera != null)
		{
			currentPlayerCamera.component.gameObject.SetActive(false);
		}
		DisableAllCamera();

		IPlayerCamera nextCamera = GetPlayerCamera<T>();
		// On failure the error is logged and the old rig stays recorded but inactive, so no camera
		// is left on.
		if (nextCamera == null)
		{
			Debug.LogError("CameraManager => SelectCamera<T> : Impossible de trouver la camera");
			return;
		}
		currentPlayerCamera = nextCamera;
		currentPlayerCamera.component.gameObject.SetActive(true);
		m_currentCamera = new ApplictionCamera(currentPlayerCamera.component.gameObject, currentPlayerCamera.playerCamera);
	}

	/// <summary>
	/// Returns the component of the first listed GameObject that has a T, or null when none does.
	/// </summary>
	public T GetPlayerCamera<T>() where T : class, IPlayerCamera
	{
		GameObject camera = allPlayerCameras.Find(playerCam => playerCam.GetComponent<T>() != null);
		if (camera != null)
		{
			return camera.GetComponent<T>();
		}
		return null;
	}

	/// <summary>
	/// Stores a reference to the current wrapper, not a copy; later selections replace
	/// m_currentCamera rather than mutate it.
	/// </summary>
	public void MemCurrentCamera()
	{
		m_memCamera = m_currentCamera;
	}

	/// <summary>
	/// Restores the saved camera and clears the memory, so a second call does nothing until
	/// MemCurrentCamera is called again.
	/// </summary>
	public void SelectMemCamera()
	{
		if (m_memCamera != null)
		{
			// The check compares references. If the same camera was reselected in between, it gets
			// deactivated here and reactivated on the next line, ending up active.
			if (m_memCamera != m_currentCamera && m_currentCamera != null)
			{
				m_currentCamera.cameraGameObject.SetActive(false);
			}

			m_memCamera.cameraGameObject.SetActive(true);
			m_currentCamera = m_memCamera;
			m_memCamera = null;
		}
	}

	public void ResetMemCamera()
	{
		m_memCamera = null;
	}

	/// <summary>
	/// Requires a saved camera; m_memCamera is null after SelectMemCamera or ResetMemCamera.
	/// </summary>
	public string GetMemCurrentCameraName()
	{
		return m_memCamera.camera.name;
	}

	/// <summary>
	/// Does not turn off the previous camera, and an unknown name changes nothing, not even
	/// m_currentCamera.
	/// </summary>
	public void EnableCamera(string camera)
	{
		Camera cam = m_allCameras.Find(item => item.name == camera);
		if (cam != null)
		{
			cam.gameObject.SetActive(true);
			m_currentCamera = new ApplictionCamera(cam.gameObject, cam);
		}
	}

	public void DisableCamera(string camera)
	{
		Camera cam = m_allCameras.Find(item => item.name == camera);
		if (cam != null)
		{
			cam.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Example: while the ViewPlayerCamera rig is active, SelectCamera("Top") hides the rig and
	/// every registered camera, then shows the first registered camera named "Top".
	/// </summary>
	public void SelectCamera(string name)
	{
		if (currentPlayerCamera != null)
		{
			currentPlayerCamera.component.gameObject.SetActive(false);
		}
		DisableAllCamera();

		EnableCamera(name);
	}

	/// <summary>
	/// The rig is hidden at once, and the actual switch runs inside the callback passed to Fade.In,
	/// followed by Fade.Out(1).
	/// </summary>
	public void SelectCamera(string name, float timefade)
	{
		if (currentPlayerCamera != null)
		{
			currentPlayerCamera.component.gameObject.SetActive(false);
		}

		Fade.In(timefade, () =>
		{
			SelectCamera(name);
			Fade.Out(1);
		});
	}

	public void DisableAllCamera()
	{
		m_allCameras.ForEach(cam => cam.gameObject.SetActive(false));
	}
	
	/// <summary>
	/// The camera is disabled by name lookup. If an earlier registered camera has the same name,
	/// that earlier one is disabled and the new one keeps its current state.
	/// </summary>
	public void AddCamera(Camera _newCam)
	{
		m_allCameras.Add(_newCam);

		DisableCamera(_newCam.name);
	}

	#endregion PUBLIC_METHODS

	#region PRIVATE_METHODS

	/// <summary>
	/// Init(true) deactivates all player rigs and fills m_allCameras first, so the ViewPlayerCamera
	/// rig ends up as the only active view.
	/// </summary>
	private void Awake()
	{
		Init(true);
		SelectCamera<ViewPlayerCamera>();
	}

	#endregion PRIVATE_METHODS
}

/*
 * When VR is enabled, this spawns a camera rig prefab as a child of this camera on enable and
 * removes it on disable. It exposes the active instance and the rig's SelectionRadial and Reticle
 * statically. The rig, its cached components and the current instance are static, so only one rig
 * exists at a time, and a newly enabled instance destroys the previous rig first.
 */
using UnityEngine;
using UnityEngine.VR;
using VRStandardAssets.Utils;

[RequireComponent(typeof(Camera))]
public class VRCameraBehaviour : MonoBehaviour
{
   GameObject m_vrCameraPrefab;
    public GameObject VRCameraPrefab
    {
        get
        {
            if(m_vrCameraPrefab == null)
            {
                // Loaded lazily on first access from a Resources path, then cached per instance.
                m_vrCameraPrefab = Resources.Load<GameObject>( "UI/VR/VRCamera");
            }
            return m_vrCameraPrefab;
        }
    }

    
    public static VRCameraBehaviour current
    {
        get;
        private set;
    }

    public static SelectionRadial selectionRadial
    {
        get
        {
            if(current == null)
            {
                m_selectionRadial = null;
                return null;
            }

            // Re-fetches when the cache is empty or belongs to a rig other than the current one,
            // such as after a re-enable replaced it.
            if(m_selectionRadial == null || vrCamera != m_selectionRadial.gameObject)
            {
                m_selectionRadial = vrCamera.GetComponent<SelectionRadial>();
            }
            return m_selectionRadial;
        }
    }
    static SelectionRadial m_selectionRadial;
  

    
    public static Reticle reticle
    {
        get
        {
            if(current == null)
            {
                m_reticle = null;
                return null;
            }

            if(m_reticle == null || vrCamera != m_reticle.gameObject)
            {
                m_reticle = vrCamera.GetComponent<Reticle>();
            }
            return m_reticle;
        }
    }
    static Reticle m_reticle;

    static GameObject vrCamera;

    Camera m_camera;

    void Awake()
    {
        m_camera = GetComponent<Camera>();
    }

    void OnEnable()
    {
        if(VRSettings.enabled)
        {
            // Removes any rig left by another instance before this one takes over current.
            DestroyCamera();
            vrCamera = Instantiate( VRCameraPrefab );
            // Passing false keeps the prefab's local transform, so the rig sits relative to this
            // camera.
            vrCamera.transform.SetParent( gameObject.transform, false );
            current = this;
        }
    }

    void OnDisable()
    {
        // Only the instance that made the rig removes it.
        if (current == this)
        {
            DestroyCamera();
            current = null;
        }
    }

    void DestroyCamera()
    {
        if(vrCamera != null)
        {
            Destroy( vrCamera );
            vrCamera = null;
        }
    }
}

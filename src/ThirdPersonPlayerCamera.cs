/*
 * Drives an orbiting third-person camera that follows the player character. Each frame, GetInput
 * turns scroll and drag axes into a zoom target and look and tilt angles. The FreeLookCam base
 * update then runs, with its rotation step overridden to apply those angles. CameraZoom eases the
 * rig distance toward the zoom target, and CameraClipping places the child camera at that distance
 * behind the pivot, pulled closer when solid geometry lies in between. SetHorizontalAutoReturn
 * toggles the mode that swings the view back behind the character.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityStandardAssets.Cameras;
using System.Collections.Generic;

[AddComponentMenu("CYRAVIK/Cameras/ThirdPersonPlayerCamera")]
public class ThirdPersonPlayerCamera : FreeLookCam, IPlayerCamera
{
    /// <summary>
    /// Untyped comparer for Array.Sort that orders hits by ascending distance; both arguments must
    /// be boxed RaycastHit values.
    /// </summary>
    public class RayHitComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            float d1 = ((RaycastHit)x).distance;
            return d1.CompareTo(((RaycastHit)y).distance);
        }
    }

    [System.Serializable]
    public class ZoomSettings
    {
        public bool useSmooth = false;
        public string scrollAxisName = "ScrollWheel";
        public float minZoom = 3;
        public float maxZoom = 6;
        [Range(1f, 10f)]
        public float zoomSpeed = 2;
        public float defaultDistance = 4;
    }

    [System.Serializable]
    public class WallClipSettings
    {
        public bool visualiseInEditor;
        /// <summary>
        /// SmoothDamp time used when the camera moves closer; returnTime is used when it moves back
        /// out.
        /// </summary>
        public float clipMoveTime = 0.05f;              
        public float returnTime = 0.4f;                 
        public float sphereCastRadius = 0.1f;           
        /// <summary>
        /// Colliders whose attached rigidbody has this tag are ignored by both the overlap test and
        /// the cast.
        /// </summary>
        public string dontClipTag = "Player";       
    }

    public ZoomSettings zoomSettings;
    public WallClipSettings wallClipSettings;

    public string horizontalAxisName     = "DragX";
    public string verticalAxisName       = "DragY";
    public bool useZoom = true;
    public bool useWallClip = true;
   
    private ThirdPersonPlayerCharacterController m_thirdController;
    private float m_currentZoom;
    private float m_distance;
    private RayHitComparer m_RayHitComparer;
     private Ray m_Ray;
    private RaycastHit[] m_Hits;
    private float m_MoveVelocity;
    private float m_CurrentDist;
    private bool m_waitingIsOver = true;


    public Component component { get { return this; } }
    /// <summary>
    /// Caches the transform of the first Camera in this object or its children in m_Cam.
    /// </summary>
    public Camera playerCamera
    {
        get
        {
            if (m_Cam == null)
            {
                m_Cam = GetComponentInChildren<Camera>().transform;
            }
            return m_Cam.GetComponent<Camera>();
        }
    }

    /// <summary>
    /// Requires the player character to have a ThirdPersonPlayerCharacterController. Every enable
    /// resets zoom and clip distance to defaultDistance.
    /// </summary>
    void OnEnable()
    {
        m_thirdController = CharacterManager.Instance.PlayerCharacter.GetController<ThirdPersonPlayerCharacterController>();
        SetTarget(m_thirdController.transform);
        m_CurrentDist = m_distance = m_currentZoom = zoomSettings.defaultDistance;
        m_RayHitComparer = new RayHitComparer();
    }

    protected override void Update()
    {
        GetInput();
        base.Update();
        CameraZoom();
        CameraClipping();
    }

    /// <summary>
    /// When the game is paused, with time scale near zero, input is ignored. A virtual axis that is
    /// not registered counts as 0.
    /// </summary>
    protected virtual void GetInput()
    {
        if (Time.timeScale < float.Epsilon)
            return;

        // read inputs

        if (CrossPlatformInputManager.GetAxis(zoomSettings.scrollAxisName) != 0)
        {
            // Positive scroll lowers the zoom target, moving the camera in. Example: scroll 0.1 at
            // zoomSpeed 2 subtracts 0.2.
            Zoom(CrossPlatformInputManager.GetAxis(zoomSettings.scrollAxisName));
        }
        var x   = 0.0f;
        if (CrossPlatformInputManager.VirtualAxisReference(horizontalAxisName) != null)
        {
             x = CrossPlatformInputManager.VirtualAxisReference(horizontalAxisName).value;  
        }
        var y   = 0.0f;
        if (CrossPlatformInputManager.VirtualAxisReference(verticalAxisName) != null)
        {
            y = CrossPlatformInputManager.VirtualAxisReference(verticalAxisName).value;
        }

        m_LookAngle += x * m_TurnSpeed;
        if (m_HorizontalAutoReturn)
        {
            // The target is the character's yaw minus 180. Mathf.Lerp clamps its fraction, so an
            // m_TurnSpeed of 1 or more snaps to it at once.
            m_LookAngle = Mathf.Lerp(m_LookAngle, m_thirdController.gameObject.transform.rotation.eulerAngles.y - 180, m_TurnSpeed);
            
        }

        if (m_VerticalAutoReturn)
        {
            // In this mode the stick sets the tilt directly instead of accumulating it. Example: y
            // = 0.5 gives half of -m_TiltMin, and y = -1 gives m_TiltMax.
            m_TiltAngle = y > 0 ? Mathf.Lerp(0, -m_TiltMin, y) : Mathf.Lerp(0, m_TiltMax, -y);
        }
        else
        {
            m_TiltAngle -= y * m_TurnSpeed;
            m_TiltAngle = Mathf.Clamp(m_TiltAngle, -m_TiltMin, m_TiltMax);
        }
    }

    protected override void HandleRotationMovement()
    {
        if (Time.timeScale < float.Epsilon)
            return;

        m_TransformTargetRot = Quaternion.Euler(0f, m_LookAngle, 0f);
        // Yaw goes on the rig and tilt on the pivot, and the pivot's other two Euler angles keep
        // their stored values.
        m_PivotTargetRot = Quaternion.Euler(m_TiltAngle, m_PivotEulers.y , m_PivotEulers.z);

        if (m_TurnSmoothing > 0)
        {
            m_Pivot.localRotation = Quaternion.Slerp(m_Pivot.localRotation, m_PivotTargetRot, m_TurnSmoothing * Time.deltaTime);
            transform.localRotation = Quaternion.Slerp(transform.localRotation, m_TransformTargetRot, m_TurnSmoothing * Time.deltaTime);
        }
        else
        {
            m_Pivot.localRotation = m_PivotTargetRot;
            transform.localRotation = m_TransformTargetRot;
        }
    }

    /// <summary>
    /// Sets both angles outright, clamping only the tilt.
    /// </summary>
    protected virtual void Turn(float xAngle, float yAngle)
    {
        m_TiltAngle = Mathf.Clamp(yAngle,-m_TiltMin , m_TiltMax);
        m_LookAngle = xAngle;
    }

    protected virtual void Zoom(float scrollValue)
    {
        m_currentZoom -= scrollValue * zoomSettings.zoomSpeed;
    }

    /// <summary>
    /// The clamp is applied here rather than in Zoom, so the target never drifts beyond the limits.
    /// Example: a fixedDeltaTime of 0.02 moves the distance 4% of the way per call. With zoom off,
    /// the target follows the distance, so turning zoom back on starts from there.
    /// </summary>
    protected virtual void CameraZoom()
    {
        if (useZoom)
        {
            m_currentZoom = Mathf.Clamp(m_currentZoom, zoomSettings.minZoom, zoomSettings.maxZoom);
            m_distance = zoomSettings.useSmooth ? Mathf.Lerp(m_distance, m_currentZoom, 2 * Time.fixedDeltaTime) : m_currentZoom;
        }
        else
        {
            m_distance = zoomSettings.useSmooth ? Mathf.Lerp(m_distance, zoomSettings.defaultDistance, 2 * Time.fixedDeltaTime) : zoomSettings.defaultDistance;
            m_currentZoom = m_distance;
        }
    }

    protected virtual void CameraClipping()
    {
        // Without clipping, only local z is set and the camera keeps its local x and y.
        if (!useWallClip)
        {
            m_Cam.localPosition = new Vector3(m_Cam.localPosition.x, m_Cam.localPosition.y, - m_distance);
            return;
        }
        // initial value for the distance (the shortens when we hit things)
        var targetDist = m_distance;

        // initialize the ray object
        m_Ray.origin = m_Pivot.position + m_Pivot.forward * wallClipSettings.sphereCastRadius;
        m_Ray.direction = -m_Pivot.forward;

        // find any things our sphere test overlaps first
        var cols = Physics.OverlapSphere(m_Ray.origin, wallClipSettings.sphereCastRadius);
        // A solid collider already overlapping the cast start would be missed by a sphere cast, so
        // a plain ray from further forward is used in that case.
        bool initialIntersect = false;
        bool hitSomething = false;
        for (int i = 0; i < cols.Length; i++)
        {
            if ((!cols[i].isTrigger) &&
                !(cols[i].attachedRigidbody != null && cols[i].attachedRigidbody.CompareTag(wallClipSettings.dontClipTag)))
            {
                initialIntersect = true;
                break;
            }
        }

        // if we hit something then pull the ray back to make it overlap the start of the camera
        if (initialIntersect)
        {
            m_Ray.origin += m_Pivot.forward * wallClipSettings.sphereCastRadius;

            m_Hits = Physics.RaycastAll(m_Ray, m_distance - wallClipSettings.sphereCastRadius);
        }
        else
        {
            m_Hits = Physics.SphereCastAll(m_Ray, wallClipSettings.sphereCastRadius, m_distance + wallClipSettings.sphereCastRadius);
        }

        // sort the collisions by distance
        Array.Sort(m_Hits, m_RayHitComparer);

        // set the variable used for storing the closest to be as far as possible
        float nearest = Mathf.Infinity;

        // Hits are sorted nearest first, so the first hit that passes the filters sets targetDist.
        // targetDist is the hit's depth behind the pivot in pivot space.
        for (int i = 0; i < m_Hits.Length; i++)
        {
            // only count it if it's closer than the last thing we hit, not a trigger, and not tagged to be ignored
            if (m_Hits[i].distance < nearest && (!m_Hits[i].collider.isTrigger) &&
                !(m_Hits[i].collider.attachedRigidbody != null && m_Hits[i].collider.attachedRigidbody.CompareTag(wallClipSettings.dontClipTag)))
            {
                nearest = m_Hits[i].distance;
                targetDist = -m_Pivot.InverseTransformPoint(m_Hits[i].point).z;
                hitSomething = true;
            }
        }

        if (wallClipSettings.visualiseInEditor && hitSomething)
        {
            // visualise the cam clip effect in the editor
            Debug.DrawRay(m_Ray.origin, -m_Pivot.forward * (targetDist + wallClipSettings.sphereCastRadius), Color.red);
        }

        // move the cam to that distance, taking into account the sphere cast radius
        m_CurrentDist = Mathf.SmoothDamp(m_CurrentDist, targetDist, ref m_MoveVelocity, m_CurrentDist > targetDist ? wallClipSettings.clipMoveTime : wallClipSettings.returnTime);
        // Shortening uses clipMoveTime and lengthening uses returnTime. Example: moving from 4 to
        // a wall at 2 uses 0.05 seconds. Local x and y are reset to zero here.
        m_Cam.localPosition = -Vector3.forward * m_CurrentDist;
    }

    /// <summary>
    /// A change is accepted only when the value differs and no wait is running. With a positive
    /// wait, every further change, including switching back, is ignored until the coroutine ends.
    /// </summary>
    public void SetHorizontalAutoReturn(bool _val, float _timeWaiting = 0)
    {
        if (m_HorizontalAutoReturn != _val && m_waitingIsOver)
        {
            m_HorizontalAutoReturn = _val;
            if (_timeWaiting > 0)
            {
                m_waitingIsOver = false;
                StartCoroutine(waitEndTurnCamera(_timeWaiting));
            }
        }
    }

    /// <summary>
    /// WaitForSeconds counts scaled time, so the wait does not advance while the game is paused.
    /// </summary>
    IEnumerator waitEndTurnCamera(float _timeWaiting)
    {
        yield return new WaitForSeconds(_timeWaiting);
        m_waitingIsOver = true;
    }

    public bool GetHorizontalAutoReturn()
    {
        return m_HorizontalAutoReturn;
    }
}

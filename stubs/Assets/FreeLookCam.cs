// Stand-in for the Standard Assets FreeLookCam (UnityStandardAssets.Cameras), written for this
// project as the base of ThirdPersonPlayerCamera: a rig (this object) that follows a target, a pivot
// child that tilts and the camera under it. Update follows the target, then HandleRotationMovement.
using UnityEngine;

namespace UnityStandardAssets.Cameras
{
    public class FreeLookCam : MonoBehaviour
    {
        [SerializeField] protected Transform m_Target;
        [SerializeField] protected float m_MoveSpeed = 1f;
        [SerializeField] protected float m_TurnSpeed = 1.5f;
        [SerializeField] protected float m_TurnSmoothing = 0f;
        [SerializeField] protected float m_TiltMax = 75f;
        [SerializeField] protected float m_TiltMin = 45f;
        [SerializeField] protected bool m_HorizontalAutoReturn;
        [SerializeField] protected bool m_VerticalAutoReturn;

        protected Transform m_Cam, m_Pivot;
        protected float m_LookAngle, m_TiltAngle;
        protected Vector3 m_PivotEulers;
        protected Quaternion m_PivotTargetRot, m_TransformTargetRot;

        public Transform Target { get { return m_Target; } }

        protected virtual void Awake()
        {
            Camera cam = GetComponentInChildren<Camera>(true);
            m_Cam = cam != null ? cam.transform : null;
            m_Pivot = m_Cam != null ? m_Cam.parent : null;
            if (m_Pivot != null) { m_PivotEulers = m_Pivot.localRotation.eulerAngles; m_PivotTargetRot = m_Pivot.localRotation; }
            m_TransformTargetRot = transform.localRotation;
        }

        protected virtual void Update()
        {
            FollowTarget(Time.deltaTime);
            HandleRotationMovement();
        }

        /// <summary>Moves toward the target by m_MoveSpeed * deltaTime of the gap (straight onto it when m_MoveSpeed is 0 or less).</summary>
        protected virtual void FollowTarget(float deltaTime)
        {
            if (m_Target == null) return;
            transform.position = m_MoveSpeed > 0f ? Vector3.Lerp(transform.position, m_Target.position, m_MoveSpeed * deltaTime) : m_Target.position;
        }

        protected virtual void HandleRotationMovement()
        {
            m_TiltAngle = Mathf.Clamp(m_TiltAngle, -m_TiltMin, m_TiltMax);
            m_TransformTargetRot = Quaternion.Euler(0f, m_LookAngle, 0f);
            m_PivotTargetRot = Quaternion.Euler(m_TiltAngle, m_PivotEulers.y, m_PivotEulers.z);
            bool smooth = m_TurnSmoothing > 0f;
            float t = m_TurnSmoothing * Time.deltaTime;
            if (m_Pivot != null) m_Pivot.localRotation = smooth ? Quaternion.Slerp(m_Pivot.localRotation, m_PivotTargetRot, t) : m_PivotTargetRot;
            transform.localRotation = smooth ? Quaternion.Slerp(transform.localRotation, m_TransformTargetRot, t) : m_TransformTargetRot;
        }

        public void SetTarget(Transform newTransform) { m_Target = newTransform; }
    }
}

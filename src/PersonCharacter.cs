/*
 * Drives a physics-based humanoid from a desired world-space move vector. Move scales or zeroes
 * that vector for walking and sitting, turns it into a local turn amount and forward amount,
 * rotates the body, handles jumping and extra airborne gravity, resizes the capsule for crouching,
 * and writes the results into Animator parameters. The displacement itself is applied in
 * OnAnimatorMove, which sets the Rigidbody velocity either from the animation's root motion or
 * from the world input that Move last stored. Walk, Sit and UseTab set flags and copy them into
 * Animator booleans, and UpdateAnimator reads Sit and Tab back every frame.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(CapsuleCollider))]
[RequireComponent(typeof(Animator))]
public class PersonCharacter : MonoBehaviour
{
    /// <summary>
    /// Inspector tuning: canJump turns on the ground raycast, jumping and airborne gravity,
    /// canCrunch turns on crouch resizing, and groundCheckDistance is rewritten at runtime while
    /// jumping and falling.
    /// </summary>
    [System.Serializable]
    public class AdvancedSettings
    {
        public bool canJump;
        public bool canCrunch;
        /// <summary>
        /// Turn speeds are in degrees per second, blended by forward amount in
        /// ApplyExtraTurnRotation.
        /// </summary>
        public float movingTurnSpeed = 360;
        public float stationaryTurnSpeed = 180;
        /// <summary>
        /// Written directly as the upward velocity on a jump, not applied as a force.
        /// </summary>
        public float jumpPower = 180;
        [Range(1f, 4f)] public float gravityMultiplier = 2f;
        public float groundCheckDistance = 0.1f;
    }

    /// <summary>
    /// Overwritten in every UpdateAnimator from the Animator's "Sit" bool, so the controller's
    /// value wins after Sit sets it.
    /// </summary>
    public bool sit
    {
        get;
        private set;
    }

    public bool useTab
    {
        get;
        private set;
    }

    /// <summary>
    /// When true, Move halves the input vector.
    /// </summary>
    public bool walk
    {
        get;
        private set;
    }

    /// <summary>
    /// Chooses in OnAnimatorMove between velocity from the animation's deltaPosition and velocity
    /// from the stored world input.
    /// </summary>
    [Tooltip("Utilise l'animation pour se déplacer (sinon on utilise les paramètres de vitesse)")]
    public bool useRootMotion;

    [Range(0.01f, 3f), Tooltip("Multiplicateur de la vitesse de déplacement")]
    public float moveSpeedMultiplier = 1f;

    [Range(0.1f, 3f), Tooltip("Multiplicateur de la vitesse d'animation")]
    public float animSpeedMultiplier = 1f;

    public AdvancedSettings advancedSettings;

    private Vector3 m_currentLookPos;

    private Rigidbody m_rigidbody;
    private Animator m_animator;

    private bool m_onGround;
    /// <summary>
    /// Value of groundCheckDistance captured in Awake, restored after jumps and while falling.
    /// </summary>
    private float m_origGroundCheckDistance;

    private float m_turnAmount;
    private float m_forwardAmount;

    private Vector3 m_groundNormal;

    /// <summary>
    /// Standing capsule size captured in Awake; crouching halves the live collider and standing
    /// copies these back.
    /// </summary>
    private float m_capsuleHeight;
    private Vector3 m_capsuleCenter;
    private CapsuleCollider m_capsuleCollider;
    private bool m_crouching;
    /// <summary>
    /// World-space input at most 1 long, used by OnAnimatorMove when root motion is off; StopMove
    /// clears it.
    /// </summary>
    private Vector3 m_moveInput;

    /// <summary>
    /// Halves the capsule radius for the headroom sphere cast.
    /// </summary>
    private const float k_Half = 0.5f;

    void Awake()
    {
        // setup component
        m_animator = GetComponent<Animator>();
        m_animator.enabled = true;
        m_rigidbody = GetComponent<Rigidbody>();
        m_capsuleCollider = GetComponent<CapsuleCollider>();
        m_capsuleHeight = m_capsuleCollider.height;
        m_capsuleCenter = m_capsuleCollider.center;
        // Physics must not tip the capsule; yaw changes only through transform.Rotate and the
        // animation's root rotation.
        m_rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
        // Read here, before any airborne frame rewrites groundCheckDistance.
        m_origGroundCheckDistance = advancedSettings.groundCheckDistance;

        // Pushes starting parameters and reads Sit and Tab before the first Move.
        UpdateAnimator();
    }

    void Update()
    {
        // Keeps the damped Forward and Turn values easing toward their targets in frames without a
        // Move call, and refreshes sit and useTab.
        UpdateAnimator();
    }

    public void Move(Vector3 move, bool crouch = false, bool jump = false)
    {
        // Walking halves first, then sitting zeroes; input (0,0,1) while walking becomes
        // (0,0,0.5), a forward amount of 0.5.
        if (walk)
        {
            move *= 0.5f;
        }

        if (sit)
        {
            move = Vector3.zero;
        }

        // convert the world relative moveInput vector into a local-relative
        // turn amount and forward amount required to head in the desired
        // direction.
        move = ConvertMoveInput(move);

        // Uses the turn and forward amounts just set, so it must follow ConvertMoveInput.
        ApplyExtraTurnRotation();

        

        // control and velocity handling is different when grounded and airborne:
        if (m_onGround || !advancedSettings.canJump)
        {
            HandleGroundedMovement(crouch, jump);
        }
        else if(advancedSettings.canJump)
        {
            HandleAirborneMovement();
        }

        // send input and other state parameters to the animator
        if (advancedSettings.canCrunch)
        {
            // Runs after ground handling because it reads this frame's m_onGround.
            ScaleCapsuleForCrouching(crouch);
            PreventStandingInLowHeadroom();
        }
        UpdateAnimator();
    }

    /// <summary>
    /// Clears inputs without touching the Animator; later UpdateAnimator calls damp Forward and
    /// Turn back to zero.
    /// </summary>
    public void StopMove()
    {
        m_moveInput = Vector3.zero;
        m_turnAmount = 0;
        m_forwardAmount = 0;
    }

    // do a turn
    public void Turn(int sens)
    {
        // sens is stored as the raw turn amount, for example 1 or -1; the body then turns only
        // through root rotation in OnAnimatorMove.
        m_turnAmount = sens;
        UpdateAnimator();
    }

    /// <summary>
    /// Returns the move in local space and, as side effects, stores the world input, refreshes
    /// ground state and sets the turn and forward amounts.
    /// </summary>
    Vector3 ConvertMoveInput(Vector3 move)
    {
        // convert the world relative moveInput vector into a local-relative
        // turn amount and forward amount required to head in the desired
        // direction.
        if (move.magnitude > 1f) move.Normalize();
        // Stored before the local conversion, since OnAnimatorMove works in world space.
        m_moveInput = move;
        move = transform.InverseTransformDirection(move);
        if (advancedSettings.canJump)
        {
            // Projecting onto the slope normal makes the forward amount follow the ground; in the
            // air the normal is up, so only y is dropped.
            CheckGroundStatus(); move = Vector3.ProjectOnPlane(move, m_groundNormal);
        }
        else
        {
            // No raycast without jumping: always grounded, with root motion always on.
            m_onGround = true;
            m_animator.applyRootMotion = true; 
        }
        if(move.x != 0f || move.z != 0f) {
            // Signed angle in radians from local forward: local (1,0,0) gives about 1.571,
            // (0,0,-1) gives about 3.142.
            m_turnAmount = Mathf.Atan2(move.x, move.z);
        }
        else
        {
            m_turnAmount = 0;
        }
        // Local z, from -1 to 1, negative when the target lies behind.
        m_forwardAmount = move.z;
        return move;
    }


    void ApplyExtraTurnRotation()
    {
        // help the character turn faster (this is in addition to root rotation in the animation)
        float turnSpeed = Mathf.Lerp(advancedSettings.stationaryTurnSpeed, advancedSettings.movingTurnSpeed, m_forwardAmount);
        transform.Rotate(0, m_turnAmount * turnSpeed * Time.deltaTime, 0);
    }

    void CheckGroundStatus()
    {
        RaycastHit hitInfo;
        // The ray starts 0.1 above the pivot; with the default 0.1 length it reaches exactly pivot
        // height, so grounded means the surface is at or just above the feet.
        if (Physics.Raycast(transform.position + (Vector3.up * 0.1f), Vector3.down, out hitInfo, advancedSettings.groundCheckDistance))
        {
            m_groundNormal = hitInfo.normal;
            m_onGround = true;
            // Root motion only on the ground; in the air the Rigidbody moves under physics.
            m_animator.applyRootMotion = true;
        }
        else
        {
            m_onGround = false;
            m_groundNormal = Vector3.up;
            m_animator.applyRootMotion = false;
        }
    }

    void HandleGroundedMovement(bool crouch, bool jump)
    {
        // check whether conditions are right to allow a jump:
        if (jump && !crouch)
        {
            // Jumps start only from the base-layer state named "Grounded".
            if (m_animator.GetCurrentAnimatorStateInfo(0).IsName("Grounded"))
            {
                // jump!
                m_rigidbody.velocity = new Vector3(m_rigidbody.velocity.x, advancedSettings.jumpPower, m_rigidbody.velocity.z);
                m_onGround = false;
                m_animator.applyRootMotion = false;
                advancedSettings.groundCheckDistance = m_origGroundCheckDistance;
            }
        }
    }

    void HandleAirborneMovement()
    {
        // apply extra gravity from multiplier:
        Vector3 extraGravityForce = ((Physics.gravity * advancedSettings.gravityMultiplier) - Physics.gravity);
        m_rigidbody.AddForce(extraGravityForce);

        // While rising, a 0.01 check keeps the ray from finding the ground just left; while
        // falling the full distance catches the landing.
        advancedSettings.groundCheckDistance = m_rigidbody.velocity.y < 0 ? m_origGroundCheckDistance : 0.01f;
    }

    void ScaleCapsuleForCrouching(bool crouch)
    {
        if (m_onGround && crouch)
        {
            // Without this guard each frame would halve again, height 2 going to 1, then 0.5.
            if (m_crouching) return;
            // Halving the center too keeps the bottom in place: center 1, height 2 becomes center
            // 0.5, height 1, bottom still at 0.
            m_capsuleCollider.height = m_capsuleCollider.height / 2f;
            m_capsuleCollider.center = m_capsuleCollider.center / 2f;
            m_crouching = true;
        }
        else
        {
            // Casts a half-radius sphere upward over the standing height; any non-trigger hit
            // means no room to stand, so the character stays crouched. Radius 0.3 and height 1.8
            // give origin 0.15 up, sphere 0.15, length 1.65.
            Ray crouchRay = new Ray(m_rigidbody.position + Vector3.up * m_capsuleCollider.radius * k_Half, Vector3.up);
            float crouchRayLength = m_capsuleHeight - m_capsuleCollider.radius * k_Half;
            if (Physics.SphereCast(crouchRay, m_capsuleCollider.radius * k_Half, crouchRayLength, Physics.AllLayers, QueryTriggerInteraction.Ignore))
            {
                m_crouching = true;
                return;
            }
            // Restores the stored values instead of doubling, so repeated crouches don't drift.
            m_capsuleCollider.height = m_capsuleHeight;
            m_capsuleCollider.center = m_capsuleCenter;
            m_crouching = false;
        }
    }

    /// <summary>
    /// Uses the same cast as ScaleCapsuleForCrouching but only sets the flag; it doesn't resize the
    /// collider.
    /// </summary>
    void PreventStandingInLowHeadroom()
    {
        // prevent standing up in crouch-only zones
        if (!m_crouching)
        {
            Ray crouchRay = new Ray(m_rigidbody.position + Vector3.up * m_capsuleCollider.radius * k_Half, Vector3.up);
            float crouchRayLength = m_capsuleHeight - m_capsuleCollider.radius * k_Half;
            if (Physics.SphereCast(crouchRay, m_capsuleCollider.radius * k_Half, crouchRayLength, Physics.AllLayers, QueryTriggerInteraction.Ignore))
            {
                m_crouching = true;
            }
        }
    }

    public void UpdateAnimator()
    {
        // update the animator parameters

        useTab = m_animator.GetBool("Tab");
        // Tab and Sit come back from the controller, so these flags follow its state.
        sit = m_animator.GetBool("Sit");

        // 0.1 s damping smooths jumps in the target, for example from 0 to 1.
        m_animator.SetFloat("Forward", m_forwardAmount, 0.1f, Time.deltaTime);
        m_animator.SetFloat("Turn", m_turnAmount, 0.1f, Time.deltaTime);

        if(advancedSettings.canCrunch)
        {
            m_animator.SetBool("Crouch", m_crouching);
        }
        if (advancedSettings.canJump)
        {
            m_animator.SetBool("OnGround", m_onGround);
            // Raw vertical velocity: positive rising, negative falling.
            m_animator.SetFloat("Jump", m_rigidbody.velocity.y);
        }
    }


    /// <summary>
    /// Defined so Unity hands root motion to this method; rotation always comes from the animation,
    /// position only when grounded and deltaTime is above zero, which keeps the division below from
    /// dividing by zero.
    /// </summary>
    void OnAnimatorMove()
    {
        if (m_animator == null)
            return;

        m_rigidbody.rotation = m_animator.rootRotation;

        // we implement this function to override the default root motion.
        // this allows us to modify the positional speed before it's applied.
        if (m_onGround && Time.deltaTime > 0)
        {
            // Copies the parameter list each call to find an optional "Speed" parameter; without
            // it the multiplier is moveSpeedMultiplier alone.
            List<AnimatorControllerParameter> parameterList = new List<AnimatorControllerParameter>(m_animator.parameters);
            AnimatorControllerParameter speed = parameterList.Find(p => p.name == "Speed");

            float multiplier = moveSpeedMultiplier;
            if (speed != null)
            {
                // moveSpeedMultiplier 1.5 and Speed 2 give 3.
                multiplier *= m_animator.GetFloat("Speed");
            }

            if (useRootMotion)
            {
                // Per-frame displacement over frame time: 0.02 over 0.02 s with multiplier 1 gives
                // 1 unit per second.
                Vector3 v = (m_animator.deltaPosition * multiplier) / Time.deltaTime;
                // Keeps the physics vertical velocity so gravity and jumps still act.
                v.y = m_rigidbody.velocity.y;
                m_rigidbody.velocity = v;
            }
            else
            {
                // The world input, at most 1 long, is the velocity in units per second.
                Vector3 v = m_moveInput * multiplier;
                v.y = m_rigidbody.velocity.y;
                m_rigidbody.velocity = v;
            }
        }
    }

    public void Walk(bool walk)
    {
        this.walk = walk;
        m_animator.SetBool("Walk", walk);
    }

    public void UseTab(bool useTab)
    {
        this.useTab = useTab;
        m_animator.SetBool("Tab", useTab);
        // Resets the VR tracking origin to the current head pose after the posture change.
        if (UnityEngine.VR.VRSettings.enabled)
        {
            UnityEngine.VR.InputTracking.Recenter();
        }
    }

    public void Sit(bool sit)
    {
        this.sit = sit;
        if(sit)
        {
            // Frozen and without a collider, the seated body can't be pushed; Move also zeroes its
            // input.
            m_rigidbody.constraints = RigidbodyConstraints.FreezeAll;
            m_capsuleCollider.enabled = false;
        }
        else
        {
            m_rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
            m_capsuleCollider.enabled = true;
            // Clears pitch and roll on standing up, keeping yaw, so the capsule is upright again.
            Vector3 euler = transform.eulerAngles;
            euler.x = 0;
            euler.z = 0;
            transform.eulerAngles = euler;
        }
        m_animator.SetBool("Sit", sit);
        if (UnityEngine.VR.VRSettings.enabled)
        {
            UnityEngine.VR.InputTracking.Recenter();
        }
    }
}

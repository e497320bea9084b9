/*
 * Abstract base that moves a Character either from subclass input or along a NavMeshAgent path,
 * passing velocity to PersonCharacter.Move in each physics step. MoveTo stores a target; the next
 * FixedUpdate enables the agent, places it at the character and starts driving with its desired
 * velocity. UpdateAgent disables the agent on arrival and fires the callback once. Focus on a text
 * field or the pointer over UI stops all motion, and Awake leaves the GameObject inactive.
 */
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(Character))]
public abstract class PlayerCharacterController : MonoBehaviour
{
    public Character character;
    public NavMeshAgent agent;
    /// <summary>
    /// Vector3.zero means no target is pending.
    /// </summary>
    protected Vector3 m_newTargetPos = Vector3.zero;
    private bool m_canMoove = true;
    public bool canMove
    {
        get { return m_canMoove; }
        // Also shows or hides the on-screen joystick; UpdateAgent reads the field each step.
        set { m_canMoove = value; InputManager.Instance.characterJoystick.gameObject.SetActive(value); }
    }
    public bool isMoving
    {
        get;
        protected set;
    }

    public bool isRotating
    {
        get;
        protected set;
    }

    private System.Action m_endCallback;

    protected virtual void Awake()
    {
        isMoving = false;
        isRotating = false;
        agent.enabled = false;
        gameObject.SetActive(false);
    }

    protected virtual void OnDisable()
    {
        // Disabling the object halts the agent and the character.
        Stop();
    }

    protected virtual void FixedUpdate()
    {
        // Reset every step; only the branches below set them again.
        isRotating = false;
        isMoving = false;
        if (GUIManager.IsSelectedInput || (GUIManager.IsOverUI && !GUIManager.IsIgnoringRaycast))
        {
            Stop();
            return;
        }
        // True means the subclass moved the character itself, so the agent is skipped.
        if (!ManageKeyBoardInput())
        {
            if (m_newTargetPos != Vector3.zero)
            {
                agent.enabled = true;
                agent.SetDestination(m_newTargetPos);
                // Keeps the agent at the character's position so its desired velocity starts from
                // there.
                agent.transform.position = character.transform.position;
                character.personCharacter.Move(agent.desiredVelocity);
                isMoving = true;
                m_newTargetPos = Vector3.zero;
            }
            else if (agent.desiredVelocity.sqrMagnitude < 0.01)
            {
                character.personCharacter.Move(agent.desiredVelocity);
                isMoving = false;
            }
            else
            {
                character.personCharacter.Move(agent.desiredVelocity);
                isMoving = true;
            }
        }
        UpdateAgent();
    }

    protected virtual void UpdateAgent()
    {
        agent.enabled = m_canMoove;
        if (!agent.enabled)
            return;
        // Arrived when the path is computed, within stopping distance, and either pathless or
        // still.
        if (!agent.pathPending && agent.remainingDistance <= agent.stoppingDistance)
        {
            if (!agent.hasPath || agent.velocity.sqrMagnitude == 0f)
            {
                agent.enabled = false;
                if (m_endCallback != null)
                {
                    m_endCallback.Invoke();
                    // Cleared so the callback fires only once.
                    m_endCallback = null;
                }
            }
        }
    }

    protected virtual bool ManageKeyBoardInput()
    {
        return false;
    }

    public virtual void MoveTo(Vector3 targetPosition, System.Action endCallback = null)
    {
        m_newTargetPos = targetPosition;
        agent.enabled = true;
        // Sets the path now; the next FixedUpdate sets it again and starts motion.
        agent.SetDestination(m_newTargetPos);
        m_endCallback = endCallback;
    }

    public virtual void TeleportTo(Vector3 targetPosition)
    {
        // The agent is disabled so it doesn't steer the character after the jump.
        agent.enabled = false;
        character.personCharacter.transform.position = targetPosition;
    }

    public virtual void TeleportTo(Vector3 targetPosition, Quaternion rota)
    {
        agent.enabled = false;
        character.transform.position = targetPosition;
        character.transform.rotation = rota;
    }

    private void Stop()
    {
        if (agent.enabled)
        {
            agent.Stop();
            agent.enabled = false;
        }
        m_newTargetPos = Vector3.zero;
        if (character != null && character.personCharacter != null)
        {
            character.personCharacter.StopMove();
        }
    }
}

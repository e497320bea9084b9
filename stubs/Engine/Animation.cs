// Stand-in for Unity's Animator and its controller, written for this project. No clip is played:
// a controller is a list of parameters and of named states, each entered when its bool parameter
// turns true and left once its length (over the animator's speed) has run, its state behaviours
// called and its events sent on the way; the animator then goes back to its default state.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    [Serializable]
    public class AnimatorControllerParameter
    {
        public string name = "";
        public AnimatorControllerParameterType type = AnimatorControllerParameterType.Bool;
        public float defaultFloat;
        public int defaultInt;
        public bool defaultBool;
    }

    /// <summary>A state of a controller: entered when the bool <see cref="parameter"/> turns true.</summary>
    [Serializable]
    public class AnimatorState
    {
        public string name = "";
        public string parameter = "";
        /// <summary>Seconds the state lasts at speed 1.</summary>
        public float length = 1f;
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        public List<AnimationEvent> events = new List<AnimationEvent>();
    }

    /// <summary>A function the animator's object receives, as SendMessage sends it, once the state's
    /// time (seconds at speed 1) passes <see cref="time"/>.</summary>
    [Serializable]
    public class AnimationEvent
    {
        public string functionName = "";
        public float time;
    }

    /// <summary>Plain fields so that a JSON resource can describe it.</summary>
    public class RuntimeAnimatorController : Object
    {
        public List<AnimatorControllerParameter> parameters = new List<AnimatorControllerParameter>();
        public List<AnimatorState> states = new List<AnimatorState>();
        /// <summary>The state played when no other is: a state of the list (looping, its behaviours
        /// called) or only a name for IsName.</summary>
        public string defaultState = "";
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public struct AnimatorStateInfo
    {
        internal string m_name;
        public float length { get; internal set; }
        public float normalizedTime { get; internal set; }
        public float speed { get; internal set; }
        /// <summary>"Grounded" or "Base Layer.Grounded".</summary>
        public bool IsName(string name) { return m_name != null && (name == m_name || name == "Base Layer." + m_name); }
    }

    public class Animator : Behaviour, IAnimationStep
    {
        [SerializeField] RuntimeAnimatorController m_Controller;
        [SerializeField] bool m_ApplyRootMotion;

        // rose: turned true since the last step.
        sealed class Param { public AnimatorControllerParameterType type; public float f, velocity; public bool b, rose; }
        sealed class State { public AnimatorState data; public StateMachineBehaviour[] behaviours; }

        RuntimeAnimatorController m_built;
        bool m_isBuilt, m_entered;
        int m_generation;
        readonly List<string> m_order = new List<string>();
        readonly Dictionary<string, Param> m_params = new Dictionary<string, Param>();
        readonly List<State> m_states = new List<State>();
        State m_default, m_current;
        float m_normalized;

        public float speed = 1f;
        public bool applyRootMotion { get { return m_ApplyRootMotion; } set { m_ApplyRootMotion = value; } }
        public Quaternion rootRotation { get { return transform.rotation; } }
        public Vector3 deltaPosition { get { return Vector3.zero; } }

        /// <summary>Assigning a controller resets the parameters and the state.</summary>
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set { m_Controller = value; m_isBuilt = false; Build(); }
        }

        /// <summary>Back to the controller's parameters at their defaults, in its default state, each
        /// state with its own copies of the behaviours.</summary>
        void Build()
        {
            if (m_isBuilt && ReferenceEquals(m_built, m_Controller)) return;
            m_isBuilt = true;
            m_built = m_Controller;
            m_generation++;
            m_order.Clear(); m_params.Clear(); m_states.Clear();
            m_default = m_current = null;
            m_entered = false;
            m_normalized = 0f;
            if (!m_Controller) return;
            foreach (AnimatorControllerParameter p in m_Controller.parameters)
                if (p != null && p.name != null && !m_params.ContainsKey(p.name))
                {
                    m_order.Add(p.name);
                    m_params[p.name] = new Param { type = p.type, b = p.defaultBool, f = p.type == AnimatorControllerParameterType.Int ? p.defaultInt : p.defaultFloat };
                }
            foreach (AnimatorState s in m_Controller.states)
                if (s != null)
                    m_states.Add(new State { data = s, behaviours = (s.behaviours ?? new List<StateMachineBehaviour>()).Where(b => b).Select(b => Instantiate(b)).ToArray() });
            m_default = m_states.FirstOrDefault(s => s.data.name == m_Controller.defaultState)
                ?? new State { data = new AnimatorState { name = m_Controller.defaultState, length = 0f }, behaviours = new StateMachineBehaviour[0] };
        }

        // As in Unity, disabling the animator (or its object) drops its state and parameter values.
        void OnDisable() { m_isBuilt = false; m_generation++; }

        Param Get(string name, AnimatorControllerParameterType type, bool create)
        {
            Build();
            Param p;
            if (name == null) return null;
            if (!m_params.TryGetValue(name, out p) && create)
            {
                m_order.Add(name);
                m_params[name] = p = new Param { type = type };
            }
            return p;
        }

        /// <summary>The controller's parameters, then those set on this animator, with their values.</summary>
        public AnimatorControllerParameter[] parameters
        {
            get
            {
                Build();
                return m_order.Select(n => new AnimatorControllerParameter { name = n, type = m_params[n].type, defaultBool = m_params[n].b, defaultFloat = m_params[n].f, defaultInt = (int)m_params[n].f }).ToArray();
            }
        }

        static bool IsBool(Param p) { return p.type == AnimatorControllerParameterType.Bool || p.type == AnimatorControllerParameterType.Trigger; }
        public bool GetBool(string name) { Param p = Get(name, 0, false); return p != null && p.b; }
        public void SetBool(string name, bool value)
        {
            Param p = Get(name, AnimatorControllerParameterType.Bool, true);
            if (p == null || !IsBool(p)) return;
            if (value && !p.b) p.rose = true;
            p.b = value;
        }
        public float GetFloat(string name) { Param p = Get(name, 0, false); return p != null ? p.f : 0f; }
        public void SetFloat(string name, float value)
        {
            Param p = Get(name, AnimatorControllerParameterType.Float, true);
            if (p != null && p.type == AnimatorControllerParameterType.Float) { p.f = value; p.velocity = 0f; }
        }
        /// <summary>Moves the value towards the target, smoothed over dampTime.</summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime)
        {
            Param p = Get(name, AnimatorControllerParameterType.Float, true);
            if (p != null && p.type == AnimatorControllerParameterType.Float)
                p.f = dampTime > 0f ? Mathf.SmoothDamp(p.f, value, ref p.velocity, dampTime, float.PositiveInfinity, deltaTime) : value;
        }

        AnimatorStateInfo Info(State s)
        {
            return s == null ? new AnimatorStateInfo { speed = speed }
                : new AnimatorStateInfo { m_name = s.data.name, length = s.data.length, normalizedTime = m_normalized, speed = speed };
        }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { Build(); return Info(m_current ?? m_default); }

        /// <summary>Calls a state's behaviours (0 enter, 1 update, 2 exit); false when one of them
        /// reset the animator (new controller, disabled), which ends the step.</summary>
        bool Call(State s, int kind)
        {
            int generation = m_generation;
            foreach (StateMachineBehaviour b in s.behaviours)
            {
                try
                {
                    if (kind == 0) b.OnStateEnter(this, Info(s), 0);
                    else if (kind == 1) b.OnStateUpdate(this, Info(s), 0);
                    else b.OnStateExit(this, Info(s), 0);
                }
                catch (Exception e) { Debug.LogException(e); }
                if (generation != m_generation) return false;
            }
            return true;
        }

        bool Enter(State s) { m_current = s; m_normalized = 0f; return Call(s, 0); }

        /// <summary>Sends the events of the current state whose time the step went past (from before,
        /// included, to now); false when one of them reset the animator.</summary>
        bool Send(float before)
        {
            int generation = m_generation;
            float length = m_current.data.length;
            foreach (AnimationEvent e in m_current.data.events)
            {
                float at = length > 0f ? e.time / length : 0f;
                if (at < before || at >= m_normalized) continue;
                gameObject.SendMessage(e.functionName);
                if (generation != m_generation) return false;
            }
            return true;
        }

        void IAnimationStep.AnimationStep(float dt)
        {
            if (!isActiveAndEnabled) return;
            Build();
            if (m_Controller && !Step(dt)) return;
            foreach (Component c in gameObject.m_components.ToArray())
                if (c is MonoBehaviour mb && mb.isActiveAndEnabled) Lifecycle.Send(c, "OnAnimatorMove");
        }

        /// <summary>Enters the default state the first time; then the state whose bool turned true
        /// since the last step, else advances the current one and leaves it once its length has run.</summary>
        bool Step(float dt)
        {
            if (!m_entered) { m_entered = true; if (!Enter(m_default)) return false; }
            Param p = null;
            State next = m_states.FirstOrDefault(s => s != m_default && m_params.TryGetValue(s.data.parameter ?? "", out p) && p.rose && p.b);
            foreach (Param q in m_params.Values) q.rose = false;
            if (next != null)
            {
                if (p.type == AnimatorControllerParameterType.Trigger) p.b = false;
                return Call(m_current, 2) && Enter(next);
            }
            float length = m_current.data.length, before = m_normalized;
            m_normalized = length > 0f ? m_normalized + dt * speed / length : m_current == m_default ? 0f : 2f;
            if (!Call(m_current, 1) || !Send(before)) return false;
            // A small margin, so that a behaviour timing the same length with Time.deltaTime sees it first.
            if (m_current != m_default && m_normalized >= 1f + 1e-4f) return Call(m_current, 2) && Enter(m_default);
            return true;
        }
    }
}

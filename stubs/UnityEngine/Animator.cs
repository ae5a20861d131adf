// Stand-in for Unity's engine (UnityEngine): animator state machines with state lengths, parameters, transitions, state behaviours and clip events.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Placeholder controller: the states the host gives it (art is not shipped).</summary>
    public class RuntimeAnimatorController : Object
    {
        public string DefaultState;
        public readonly List<AnimatorState> States = new List<AnimatorState>();
        /// <summary>The parameters' default values, as the controller asset holds them.</summary>
        public readonly Dictionary<string, object> Parameters = new Dictionary<string, object>();

        /// <summary>One clip a state, named after it.</summary>
        public AnimationClip[] animationClips => States.Select(s => new AnimationClip { name = s.Name, length = s.Length }).ToArray();

        public AnimatorState State(string name) => States.FirstOrDefault(s => s.Name == name);

        public AnimatorState AddState(string name, float length = 1f, bool loop = false)
        {
            var s = new AnimatorState { Name = name, Length = length, Loop = loop };
            States.Add(s);
            DefaultState = DefaultState ?? name;
            return s;
        }
    }

    /// <summary>A state of a placeholder controller (not a Unity API).</summary>
    public class AnimatorState
    {
        public string Name;
        public float Length = 1f;
        public bool Loop;
        public readonly List<(float time, string function)> Events = new List<(float, string)>();
        public readonly List<StateMachineBehaviour> Behaviours = new List<StateMachineBehaviour>();
        public readonly List<AnimatorTransition> Transitions = new List<AnimatorTransition>();

        public AnimatorState Event(float time, string function) { Events.Add((time, function)); return this; }
        public AnimatorState Behaviour(StateMachineBehaviour b) { Behaviours.Add(b); return this; }

        /// <summary>Goes to a state when a trigger is set (or at the end of the clip when trigger is null).</summary>
        public AnimatorState To(string state, string trigger = null, float? exitTime = null)
        {
            Transitions.Add(new AnimatorTransition { Target = state, Trigger = trigger, ExitTime = exitTime ?? (trigger == null ? 1f : (float?)null) });
            return this;
        }
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public class AnimatorTransition
    {
        public string Target, Trigger;
        public float? ExitTime;
    }

    public struct AnimatorStateInfo
    {
        internal string Name;
        public float normalizedTime { get; internal set; }
        public bool IsName(string name) => Name == name || name.EndsWith("." + Name);
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        [SerializeField] RuntimeAnimatorController m_Controller;
        readonly Dictionary<string, object> _params = new Dictionary<string, object>();
        readonly HashSet<string> _triggers = new HashSet<string>();
        Dictionary<AnimatorState, List<StateMachineBehaviour>> _behaviours;
        AnimatorState _state;
        float _time;
        bool _entered;

        public float speed { get; set; } = 1f;
        public bool isInitialized => m_Controller != null;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => m_Controller;
            set { m_Controller = value; _behaviours = null; _state = null; _entered = false; }
        }

        public void SetTrigger(string name) => _triggers.Add(name);
        public void SetBool(string name, bool v) => _params[name] = v;
        public void SetFloat(string name, float v) => _params[name] = v;
        /// <summary>
        /// An unknown parameter reads as 0 here with no message, and SetBool and SetFloat store any
        /// name, while Unity logs a warning that the parameter does not exist.
        /// </summary>
        public float GetFloat(string name) => Param(name) is float f ? f : 0f;

        object Param(string name) => _params.TryGetValue(name, out var v) ? v : m_Controller != null && m_Controller.Parameters.TryGetValue(name, out v) ? v : null;

        List<StateMachineBehaviour> BehavioursOf(AnimatorState s)
        {
            if (m_Controller == null) return new List<StateMachineBehaviour>();
            if (_behaviours == null)
            {
                // Each animator gets its own copies of the controller's state behaviours, as in Unity.
                _behaviours = m_Controller.States.ToDictionary(st => st, st => st.Behaviours.Select(b => Instantiate(b)).ToList());
            }
            return _behaviours.TryGetValue(s, out var list) ? list : new List<StateMachineBehaviour>();
        }

        public T GetBehaviour<T>() where T : StateMachineBehaviour => GetBehaviours<T>().FirstOrDefault();

        public T[] GetBehaviours<T>() where T : StateMachineBehaviour =>
            m_Controller == null ? new T[0] : m_Controller.States.SelectMany(BehavioursOf).OfType<T>().ToArray();

        /// <summary>
        /// The layer is ignored because there is only one layer, while Unity answers for the layer
        /// asked for.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            Init();
            return Info();
        }

        AnimatorStateInfo Info() => _state == null ? default : new AnimatorStateInfo
        {
            Name = _state.Name,
            normalizedTime = _state.Length > 0 ? _time / _state.Length : 1f,
        };

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            var s = m_Controller?.State(stateName);
            if (s == null) { Debug.LogWarning($"Animator.Play: state '{stateName}' not found"); return; }
            Enter(s, normalizedTime * s.Length);
        }

        public void Rebind()
        {
            _params.Clear(); _triggers.Clear();
            _state = null; _entered = false;
        }

        void Init()
        {
            if (_entered || m_Controller == null) return;
            _entered = true;
            var s = m_Controller.State(m_Controller.DefaultState);
            if (s != null) Enter(s, 0);
        }

        void Enter(AnimatorState s, float time)
        {
            // Here the old state's OnStateExit runs before the new state's OnStateEnter, both at
            // once, while Unity calls OnStateEnter when a transition starts and OnStateExit when
            // it ends.
            if (_state != null) foreach (var b in BehavioursOf(_state)) b.OnStateExit(this, Info(), 0);
            _entered = true;
            _state = s;
            _time = time;
            foreach (var b in BehavioursOf(s)) b.OnStateEnter(this, Info(), 0);
            if (_state == s && time <= 0) FireEvents(-1f, 0f);
        }

        /// <summary>Advances the state machine by deltaTime (scaled by speed); the engine calls it every frame.</summary>
        public void Update(float deltaTime)
        {
            if (m_Controller == null) return;
            if (!_entered) { Init(); return; }
            if (_state == null) return;
            if (TakeTransition(false)) return;
            var dt = deltaTime * speed;
            if (dt <= 0) return;
            var before = _time;
            _time += dt;
            var s = _state;
            if (s.Loop && s.Length > 0)
            {
                var from = before % s.Length;
                var to = from + dt;
                FireEvents(from, Math.Min(to, s.Length));
                if (to > s.Length) FireEvents(-1f, to - s.Length);
            }
            else FireEvents(before, _time);
            if (_state != s) return;
            foreach (var b in BehavioursOf(s)) b.OnStateUpdate(this, Info(), 0);
            if (_state == s) TakeTransition(true);
        }

        void FireEvents(float after, float upTo)
        {
            var s = _state;
            foreach (var e in s.Events.Where(e => e.time > after && e.time <= upTo).ToList())
            {
                if (_state != s) return;
                gameObject.SendMessage(e.function);
            }
        }

        bool TakeTransition(bool allowExitTime)
        {
            foreach (var t in _state.Transitions)
            {
                var ok = t.Trigger == null || _triggers.Contains(t.Trigger);
                if (t.ExitTime != null) ok &= allowExitTime && _time >= t.ExitTime.Value * _state.Length;
                if (!ok) continue;
                if (t.Trigger != null) _triggers.Remove(t.Trigger);
                var target = m_Controller.State(t.Target);
                // The switch is immediate, with no blend, while Unity's transitions can take a
                // duration during which both states play.
                if (target != null) Enter(target, 0);
                return true;
            }
            return false;
        }
    }
}

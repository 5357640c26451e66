// Stand-in for the game engine's animation: legacy Animation with its states and clips, and the Animator (state name and time only).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Loop = 2 }

    // Clips are art: a blank clip, 1 s long unless set.
    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float time;
        public float speed = 1f;
        public WrapMode wrapMode;
        public bool enabled;
        public float length { get { return clip.length; } }
        public float normalizedTime { get { return time / length; } set { time = value * length; } }
    }

    // Time moves by speed * deltaTime; a state stops at either end (keeping its time) unless it loops.
    public class Animation : Behaviour, IEnumerable
    {
        internal List<AnimationState> states = new List<AnimationState>();
        public AnimationClip clip;

        // A clip asked for by name and never added is a blank 1 s placeholder.
        public AnimationState this[string name]
        {
            get
            {
                AnimationState s = states.Find(x => x.name == name);
                if (s == null) AddClip(clip != null && clip.name == name ? clip : new AnimationClip { name = name }, name);
                return s ?? states[states.Count - 1];
            }
        }

        public bool isPlaying { get { return states.Exists(s => s.enabled); } }
        public bool IsPlaying(string name) { return states.Exists(s => s.enabled && s.name == name); }
        public bool Play() { return clip != null && Play(clip.name); }
        // Stops the other states; the state goes on from its current time.
        public bool Play(string animation)
        {
            AnimationState s = this[animation];
            foreach (AnimationState o in states) o.enabled = o == s;
            return true;
        }
        public void Rewind() { foreach (AnimationState s in states) s.time = 0; }
        public void Rewind(string name) { this[name].time = 0; }
        // Stops all states and rewinds them, as the engine does.
        public void Stop() { foreach (AnimationState s in states) { s.enabled = false; s.time = 0; } }

        public void AddClip(AnimationClip clip, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState { name = newName, clip = clip, wrapMode = clip.wrapMode });
        }

        public IEnumerator GetEnumerator() { return new List<AnimationState>(states).GetEnumerator(); }

        internal void Advance(float dt)
        {
            foreach (AnimationState s in states)
            {
                if (!s.enabled) continue;
                float len = s.length;
                s.time += s.speed * dt;
                if (s.wrapMode == WrapMode.Loop) { if (len > 0) s.time = (s.time % len + len) % len; }
                else if (s.speed > 0 && s.time >= len || s.speed < 0 && s.time <= 0) { s.time = s.time < 0 ? 0 : len; s.enabled = false; }
            }
        }

        internal override void Cloned()
        {
            states = states.ConvertAll(s => new AnimationState { name = s.name, clip = s.clip, time = s.time, speed = s.speed, wrapMode = s.wrapMode, enabled = s.enabled });
        }
    }

    // No state machine: the state is what Play last named; its normalized time grows 1 per second.
    public class Animator : Behaviour
    {
        string state;
        float time;
        bool stopped;
        Dictionary<string, object> parameters = new Dictionary<string, object>();

        // For the player's `show`.
        public string CurrentStateName { get { return state; } }
        // Set by the player's scene: a state that moves on to another once it has played through (the controller's exit transitions).
        public Dictionary<string, string> transitions = new Dictionary<string, string>();

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (!float.IsNegativeInfinity(normalizedTime)) time = normalizedTime;
            else if (stateName != state) time = 0;
            state = stateName;
            stopped = false;
        }
        public void Stop() { stopped = true; }

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && (bool)v; }
        public void SetInteger(string name, int value) { parameters[name] = value; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(state, time); }

        internal void Advance(float dt)
        {
            if (stopped || state == null) return;
            time += dt;
            if (time >= 1 && transitions.TryGetValue(state, out string next)) Play(next);
        }
        internal override void Cloned() { parameters = new Dictionary<string, object>(parameters); }
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        readonly float time;
        internal AnimatorStateInfo(string state, float time) { this.state = state; this.time = time; }
        public float normalizedTime { get { return time; } }
        public bool IsName(string name) { return state != null && (name == state || name == "Base Layer." + state); }
    }
}

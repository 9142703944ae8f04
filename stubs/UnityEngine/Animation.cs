// Engine stand-in: Unity's legacy Animation component, clips and states. Nothing is posed; a playing
// state's time runs with the game clock (Time.time) times its speed, so code that waits for a clip to end sees it end.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
    }

    public class AnimationClip : Object
    {
        // Unity reads the length from the clip's keys; here whoever makes the clip sets it.
        public float length { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
    }

    public class AnimationState
    {
        readonly Animation m_Animation;
        bool m_Enabled;
        float m_Time;       // time at the moment m_Stamp
        float m_Stamp;      // Time.time when m_Time was taken
        float m_Speed = 1f;

        internal AnimationState(Animation animation, AnimationClip clip, string name)
        {
            m_Animation = animation;
            this.clip = clip;
            this.name = name;
            wrapMode = clip.wrapMode;
        }

        public AnimationClip clip { get; }
        public string name { get; set; }
        public WrapMode wrapMode { get; set; }
        public float length => clip.length;

        WrapMode EffectiveWrap => wrapMode != WrapMode.Default ? wrapMode : m_Animation.wrapMode;

        // A clip that plays once stops (and rewinds) when it reaches its end.
        void Settle()
        {
            if (!m_Enabled) return;
            WrapMode wrap = EffectiveWrap;
            if (wrap == WrapMode.Default || wrap == WrapMode.Once)
            {
                float t = m_Time + (Time.time - m_Stamp) * m_Speed;
                if ((m_Speed >= 0f && t >= length) || (m_Speed < 0f && t <= 0f))
                {
                    m_Enabled = false;
                    m_Time = 0f;
                }
            }
        }

        void Rebase()
        {
            m_Time = time;
            m_Stamp = Time.time;
        }

        public bool enabled
        {
            get { Settle(); return m_Enabled; }
            set
            {
                Rebase();
                m_Enabled = value;
            }
        }

        public float speed
        {
            get { return m_Speed; }
            set
            {
                Rebase();
                m_Speed = value;
            }
        }

        public float time
        {
            get
            {
                Settle();
                return m_Enabled ? m_Time + (Time.time - m_Stamp) * m_Speed : m_Time;
            }
            set
            {
                Settle();
                m_Time = value;
                m_Stamp = Time.time;
            }
        }
    }

    public class Animation : Behaviour
    {
        // Clips in the order they were added, under their state names.
        List<AnimationClip> m_Clips = new List<AnimationClip>();
        List<string> m_Names = new List<string>();

        // The states are this component's own (a copy made by Instantiate starts with fresh ones).
        static readonly ConditionalWeakTable<Animation, List<AnimationState>> s_States = new ConditionalWeakTable<Animation, List<AnimationState>>();

        public AnimationClip clip { get; set; }
        public WrapMode wrapMode { get; set; }

        List<AnimationState> States
        {
            get
            {
                List<AnimationState> states;
                if (!s_States.TryGetValue(this, out states))
                {
                    states = new List<AnimationState>();
                    for (int i = 0; i < m_Clips.Count; i++) states.Add(new AnimationState(this, m_Clips[i], m_Names[i]));
                    s_States.Add(this, states);
                }
                return states;
            }
        }

        public AnimationState this[string name]
        {
            get
            {
                foreach (AnimationState s in States)
                {
                    if (s.name == name) return s;
                }
                return null;
            }
        }

        // A clip added under a name already there takes its place.
        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null) return;
            List<AnimationState> states = States;
            int i = m_Names.IndexOf(newName);
            if (i >= 0)
            {
                m_Clips.RemoveAt(i);
                m_Names.RemoveAt(i);
                states.RemoveAll(s => s.name == newName);
            }
            m_Clips.Add(clip);
            m_Names.Add(newName);
            states.Add(new AnimationState(this, clip, newName));
        }

        public bool IsPlaying(string name)
        {
            AnimationState s = this[name];
            return s != null && s.enabled;
        }

        public bool Play() => clip != null && Play(clip.name);

        // Stops the others at once; the clip goes on if it was already playing, else starts from the beginning.
        public bool Play(string animation)
        {
            AnimationState target = this[animation];
            if (target == null) return false;
            foreach (AnimationState s in States)
            {
                if (s != target && s.enabled)
                {
                    s.enabled = false;
                    s.time = 0f;
                }
            }
            if (!target.enabled)
            {
                target.time = 0f;
                target.enabled = true;
            }
            return true;
        }

        // No blending here: a cross-fade switches at once.
        public void CrossFade(string animation) { Play(animation); }

        // Plays the clip beside the others.
        public void Blend(string animation)
        {
            AnimationState s = this[animation];
            if (s == null || s.enabled) return;
            s.time = 0f;
            s.enabled = true;
        }

        // Stopping rewinds, as in Unity.
        public void Stop()
        {
            foreach (AnimationState s in States)
            {
                s.enabled = false;
                s.time = 0f;
            }
        }
    }
}

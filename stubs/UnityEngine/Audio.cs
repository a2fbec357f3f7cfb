// Stands in for the Unity engine's audio: AudioSource and AudioClip. Nothing is heard; a source only
// keeps track of what would be playing, by Time.time and each clip's length.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // A sound asset; here only a name and a length in seconds.
    public class AudioClip : Object
    {
        private float m_Length;

        private AudioClip()
        {
        }

        // A silent placeholder clip (the stand-in's factory).
        public static AudioClip Create(string name, float length)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.m_Length = length;
            return clip;
        }

        public float length { get { return m_Length; } }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private bool m_Loop;
        [SerializeField] private bool m_PlayOnAwake = true;

        // Play: whether the clip was started and not stopped, and (when not looping) the Time.time it ends.
        [NonSerialized] private bool m_Playing;
        [NonSerialized] private float m_StartTime;
        [NonSerialized] private float m_EndTime;
        // PlayOneShot: the Time.time each one-shot ends.
        [NonSerialized] private List<float> m_OneShotEnds;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Math.Max(0f, Math.Min(1f, value)); } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }

        // Turning looping off lets the clip finish its current pass; turning it on keeps a clip that
        // is still playing going.
        public bool loop
        {
            get { return m_Loop; }
            set
            {
                if (value == m_Loop)
                {
                    return;
                }
                if (m_Playing)
                {
                    if (value)
                    {
                        m_Playing = ClipPlaying();
                    }
                    else
                    {
                        float length = ClipLength();
                        float passes = length > 0f ? Math.Max(1f, (float)Math.Ceiling((Time.time - m_StartTime) / length)) : 0f;
                        m_EndTime = m_StartTime + passes * length;
                    }
                }
                m_Loop = value;
            }
        }

        // True from Play until the clip's length has passed (for ever when looping), or while a
        // one-shot lasts; false after Stop.
        public bool isPlaying
        {
            get
            {
                if (ClipPlaying())
                {
                    return true;
                }
                if (m_OneShotEnds != null)
                {
                    foreach (float end in m_OneShotEnds)
                    {
                        if (Time.time < end)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        private float ClipLength()
        {
            return m_Clip != null ? m_Clip.length : 0f;
        }

        private bool ClipPlaying()
        {
            if (!m_Playing)
            {
                return false;
            }
            return m_Loop || Time.time < m_EndTime;
        }

        // Unity plays the clip when the source is enabled (or its object activated) with playOnAwake,
        // and stops it when the source is disabled.
        private void OnEnable()
        {
            if (m_PlayOnAwake && m_Clip != null)
            {
                Play();
            }
        }

        private void OnDisable()
        {
            Stop();
        }

        public void Play()
        {
            if (m_Clip == null)
            {
                m_Playing = false;
                return;
            }
            m_Playing = true;
            m_StartTime = Time.time;
            m_EndTime = Time.time + m_Clip.length;
        }

        public void Stop()
        {
            m_Playing = false;
            if (m_OneShotEnds != null)
            {
                m_OneShotEnds.Clear();
            }
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null)
            {
                return;
            }
            if (m_OneShotEnds == null)
            {
                m_OneShotEnds = new List<float>();
            }
            m_OneShotEnds.RemoveAll(end => end <= Time.time);
            m_OneShotEnds.Add(Time.time + clip.length);
        }
    }
}

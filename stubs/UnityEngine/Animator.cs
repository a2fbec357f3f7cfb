// Stands in for the Unity engine's Animator: int and bool parameters, speed, enabled, feetPivotActive,
// playback mode. There are no clips to play; instead the host gives an animator clip events of the
// form "when the int parameter P becomes V (or when the animator is enabled), after T seconds of its
// own time (× speed; paused while disabled, in playback mode or at speed 0), call method M on its
// object's scripts" (a looping clip calls it again every clip length), standing in for the animation
// events of the clips the scenes would hold. Its controller (RuntimeAnimatorController) is those
// clip events, shared with each animator it is given to.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // One clip event as the host describes it; Parameter null means "when the animator is enabled".
        [Serializable]
        internal class ClipEvent
        {
            public string Parameter;
            public int Value;
            public float Seconds;
            public string Method;
            public float Loop;
        }

        // A clip event under way: seconds of the animator's own time left before it fires.
        private class Timer
        {
            public ClipEvent Event;
            public float Left;
        }

        // Slack for float sums of frame times, so "after 1 s" fires on the 60th frame.
        private const float Epsilon = 1e-5f;

        [SerializeField] private float m_Speed = 1f;
        [SerializeField] private float m_FeetPivotActive;
        [SerializeField] private List<ClipEvent> m_ClipEvents = new List<ClipEvent>();

        // Parameters live in the controller, not in the component, so copies start from the defaults.
        [NonSerialized] private Dictionary<string, int> m_Ints;
        [NonSerialized] private Dictionary<string, bool> m_Bools;
        [NonSerialized] private List<Timer> m_Timers;
        [NonSerialized] private bool m_Playback;

        public float speed { get { return m_Speed; } set { m_Speed = value; } }
        public float feetPivotActive { get { return m_FeetPivotActive; } set { m_FeetPivotActive = value; } }

        // The controller is the clip events: given to another animator it shares them, as an asset is
        // shared, and that animator's on-enable clips start.
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return new RuntimeAnimatorController(ClipEvents); }
            set { m_ClipEvents = value != null ? value.Clips : null; StartClips(null, 0); }
        }

        private Dictionary<string, int> Ints
        {
            get { if (m_Ints == null) m_Ints = new Dictionary<string, int>(); return m_Ints; }
        }

        private Dictionary<string, bool> Bools
        {
            get { if (m_Bools == null) m_Bools = new Dictionary<string, bool>(); return m_Bools; }
        }

        private List<Timer> Timers
        {
            get { if (m_Timers == null) m_Timers = new List<Timer>(); return m_Timers; }
        }

        private List<ClipEvent> ClipEvents
        {
            get { if (m_ClipEvents == null) m_ClipEvents = new List<ClipEvent>(); return m_ClipEvents; }
        }

        // The host's way to give this animator a clip: when the int parameter becomes value (or, with
        // parameter null, when the animator is enabled), after seconds call method on the object's scripts;
        // a clip that loops (loopLength above 0) calls it again every loopLength seconds.
        public void AddClipEvent(string parameter, int value, float seconds, string method, float loopLength = 0)
        {
            ClipEvent clip = new ClipEvent();
            clip.Parameter = parameter;
            clip.Value = value;
            clip.Seconds = seconds;
            clip.Method = method;
            clip.Loop = loopLength;
            ClipEvents.Add(clip);
        }

        public void SetInteger(string name, int value)
        {
            // Every int parameter starts at 0; setting the value it already has changes nothing.
            if (GetInteger(name) == value)
            {
                return;
            }
            Ints[name] = value;

            // The state the old value chose is left: its pending events are dropped, the new one's start.
            StartClips(name, value);
        }

        public int GetInteger(string name)
        {
            int value;
            return Ints.TryGetValue(name, out value) ? value : 0;
        }

        // The host's way to show the int and bool parameters set so far, "name = value" each.
        public IEnumerable<string> ParameterValues()
        {
            foreach (KeyValuePair<string, int> p in Ints)
            {
                yield return p.Key + " = " + p.Value;
            }
            foreach (KeyValuePair<string, bool> p in Bools)
            {
                yield return p.Key + " = " + p.Value;
            }
        }

        public void SetBool(string name, bool value)
        {
            Bools[name] = value;
        }

        // Playback mode holds the clips where they are until StopPlayback.
        public void StartPlayback()
        {
            m_Playback = true;
        }

        public void StopPlayback()
        {
            m_Playback = false;
        }

        private bool IsRunning()
        {
            return this != null && enabled && gameObject.activeInHierarchy;
        }

        // The host calls this when the animator is enabled or its object activated: the on-enable
        // clips start over.
        private void OnEnable()
        {
            StartClips(null, 0);
        }

        // Drops the pending events of the parameter (null: the on-enable clips) and starts its
        // clips for value (for the on-enable clips, all of them).
        private void StartClips(string parameter, int value)
        {
            Timers.RemoveAll(t => t.Event.Parameter == parameter);
            foreach (ClipEvent clip in ClipEvents)
            {
                if (clip.Parameter == parameter && (parameter == null || clip.Value == value))
                {
                    Timer timer = new Timer();
                    timer.Event = clip;
                    timer.Left = clip.Seconds;
                    Timers.Add(timer);
                }
            }
        }

        // Advances this animator's timers by its own time and fires those that run out, in order.
        private void Advance()
        {
            if (m_Playback || m_Timers == null || m_Timers.Count == 0)
            {
                return;
            }
            float step = Time.deltaTime * m_Speed;
            if (step <= 0f)
            {
                return;
            }
            foreach (Timer timer in m_Timers)
            {
                timer.Left -= step;
            }
            while (IsRunning())
            {
                Timer due = null;
                foreach (Timer timer in m_Timers)
                {
                    if (timer.Left <= Epsilon && (due == null || timer.Left < due.Left))
                    {
                        due = timer;
                    }
                }
                if (due == null)
                {
                    break;
                }
                if (due.Event.Loop > 0f)
                {
                    due.Left += due.Event.Loop;
                }
                else
                {
                    m_Timers.Remove(due);
                }
                Host.SendToScripts(gameObject, due.Event.Method, null);
            }
        }

        // Called by the host once a frame after Update: every live, enabled animator's clip events move
        // on by Time.deltaTime × speed (not in playback mode), and those that run out are called.
        internal static void Tick()
        {
            foreach (Animator animator in Host.Live<Animator>())
            {
                if (animator.IsRunning())
                {
                    animator.Advance();
                }
            }
        }
    }

    // Stands in for an animator controller asset: the clip events of the animators that hold it.
    public class RuntimeAnimatorController : Object
    {
        internal readonly List<Animator.ClipEvent> Clips;

        internal RuntimeAnimatorController(List<Animator.ClipEvent> clips)
        {
            Clips = clips;
        }
    }
}

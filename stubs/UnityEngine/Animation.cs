// Stand-in for the Unity engine's animation and audio: Animator (parameters; a change plays a state for
// a short time between its behaviours' OnStateEnter and OnStateExit; it plays its default state when it
// becomes active, and forgets its parameters when disabled), legacy Animation (clips play for their
// length), AudioSource and AudioClip (playing for the clip's length). No art or sound: a clip that the
// code names and no one made is a blank one of PlaceholderLength. A clip's events call the animated
// object's behaviours when the clip reaches them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public const float PlaceholderLength = 0.5f;
        /// <summary>
        /// Settable here, and PlaceholderLength unless set; Unity's length is read-only and comes
        /// from the clip's curves.
        /// </summary>
        public float length = PlaceholderLength;
        public bool legacy = true;
        public WrapMode wrapMode;
        internal List<AnimationEvent> Events = new List<AnimationEvent>();

        public void AddEvent(AnimationEvent evt) { Events.Add(evt); }
    }

    /// <summary>A call of functionName on the behaviours of the animated object when its clip reaches time.</summary>
    public class AnimationEvent
    {
        public string functionName;
        public float time;
    }

    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public WrapMode wrapMode;
        public List<AnimationClip> Clips = new List<AnimationClip>();
        [NonSerialized] AnimationClip mPlaying;
        [NonSerialized] float mTime;
        [NonSerialized] Queue<AnimationClip> mQueue = new Queue<AnimationClip>();

        public bool isPlaying => mPlaying != null;
        public bool IsPlaying(string name) => mPlaying != null && mPlaying.name == name;

        /// <summary>
        /// An unknown name yields a new blank clip, which is added to Clips, where Unity's GetClip
        /// returns null.
        /// </summary>
        public AnimationClip GetClip(string name)
        {
            AnimationClip c = Clips.FirstOrDefault(x => x.name == name) ?? (clip != null && clip.name == name ? clip : null);
            if (c == null)
            {
                c = new AnimationClip { name = name };
                Clips.Add(c);
            }
            return c;
        }

        public bool Play() => Play(clip != null ? clip.name : null);
        public bool Play(PlayMode mode) => Play();
        public bool Play(string name) => Play(name, PlayMode.StopSameLayer);
        /// <summary>
        /// The mode is ignored, and only one clip ever plays. A name with no clip still plays a
        /// blank one and returns true, where Unity's Play returns false.
        /// </summary>
        public bool Play(string name, PlayMode mode)
        {
            if (name == null)
            {
                return false;
            }
            mQueue.Clear();
            mPlaying = GetClip(name);
            mTime = 0f;
            return true;
        }
        /// <summary>
        /// The fade time is ignored: the clip starts at once, with no blending.
        /// </summary>
        public void CrossFade(string name) { Play(name); }
        public void CrossFade(string name, float fade) { Play(name); }
        public AnimationClip PlayQueued(string name) => PlayQueued(name, QueueMode.CompleteOthers);
        /// <summary>
        /// Returns the clip, where Unity returns an AnimationState.
        /// </summary>
        public AnimationClip PlayQueued(string name, QueueMode mode)
        {
            if (mode == QueueMode.PlayNow || mPlaying == null)
            {
                Play(name);
                return mPlaying;
            }
            AnimationClip c = GetClip(name);
            mQueue.Enqueue(c);
            return c;
        }
        public void Stop()
        {
            mPlaying = null;
            mQueue.Clear();
        }
        public void Stop(string name)
        {
            if (IsPlaying(name))
            {
                Stop();
            }
        }
        public void Rewind() { mTime = 0f; }

        internal override void Tick(float deltaTime)
        {
            if (mPlaying == null || !enabled)
            {
                return;
            }
            float before = mTime;
            mTime += deltaTime;
            AnimationClip playing = mPlaying;
            foreach (AnimationEvent e in playing.Events.Where(e => e.time > before && e.time <= mTime).ToList())
            {
                gameObject.SendMessage(e.functionName);
            }
            if (mPlaying != playing)
            {
                return;
            }
            if (mTime >= mPlaying.length)
            {
                WrapMode mode = mPlaying.wrapMode != WrapMode.Default ? mPlaying.wrapMode : wrapMode;
                if (mode == WrapMode.Loop || mode == WrapMode.PingPong)
                {
                    mTime -= mPlaying.length;
                }
                else if (mQueue.Count > 0)
                {
                    mPlaying = mQueue.Dequeue();
                    mTime = 0f;
                }
                else if (mode != WrapMode.ClampForever)
                {
                    mPlaying = null;
                }
            }
        }
    }

    public struct AnimatorStateInfo
    {
        internal string Name;
        public float normalizedTime;
        public float length;

        public bool IsName(string name) => Name == name;
        /// <summary>
        /// Always false here, whatever the state; Unity reports whether the state's motion loops.
        /// </summary>
        public bool loop => false;
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        public const float StateLength = 0.5f;

        public float speed = 1f;
        /// <summary>The state machine's behaviours (in the engine, set on its states in the editor): on every state.</summary>
        public List<StateMachineBehaviour> Behaviours = new List<StateMachineBehaviour>();
        /// <summary>Behaviours of one state only, by its name (a parameter's name, or the name played).</summary>
        public Dictionary<string, List<StateMachineBehaviour>> StateBehaviours = new Dictionary<string, List<StateMachineBehaviour>>();
        /// <summary>The state played when the animator becomes active.</summary>
        public string DefaultState = "Entry";
        Dictionary<string, object> mParameters = new Dictionary<string, object>();
        [NonSerialized] AnimatorStateInfo mState;
        [NonSerialized] bool mInState;
        [NonSerialized] float mTime;

        /// <summary>True once the animator has its controller bound (always, here).</summary>
        public bool isInitialized => true;

        public T GetBehaviour<T>() where T : StateMachineBehaviour =>
            Behaviours.Concat(StateBehaviours.Values.SelectMany(b => b)).OfType<T>().FirstOrDefault();

        public void SetBool(string name, bool value) { Set(name, value); }
        public void SetInteger(string name, int value) { Set(name, value); }
        public void SetFloat(string name, float value) { Set(name, value); }
        public void SetTrigger(string name) { Set(name, true, true); }
        public void ResetTrigger(string name) { mParameters.Remove(name); }
        public bool GetBool(string name) => mParameters.TryGetValue(name, out object v) && v is bool b && b;
        public float GetFloat(string name) => mParameters.TryGetValue(name, out object v) && v is float f ? f : 0f;

        public void Play(string state) { Play(state, 0); }
        public void Play(string state, int layer) { Play(state, layer, 0f); }
        /// <summary>
        /// Layer and normalizedTime are ignored: the state always starts from its beginning.
        /// </summary>
        public void Play(string state, int layer, float normalizedTime) { Enter(state); }
        /// <summary>
        /// The duration is ignored; the state is entered at once, with no blend.
        /// </summary>
        public void CrossFade(string state, float duration) { Enter(state); }

        /// <summary>
        /// The layer is ignored. Once the state has run for StateLength, normalizedTime stays at 1,
        /// while Unity's keeps rising past 1 for a state that does not loop.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            AnimatorStateInfo info = mState;
            info.length = StateLength;
            info.normalizedTime = mInState ? mTime / StateLength : 1f;
            return info;
        }

        // Activation starts the state machine afresh: a state left when it was deactivated ends unannounced.
        internal void Activated()
        {
            mInState = false;
            Enter(DefaultState);
        }

        // Disabled, or its object deactivated, the animator forgets its parameters, as the engine's does.
        internal void ResetParameters() { mParameters.Clear(); }

        List<StateMachineBehaviour> StateMachine() =>
            Behaviours.Concat(StateBehaviours.TryGetValue(mState.Name ?? "", out List<StateMachineBehaviour> own) ? own : Enumerable.Empty<StateMachineBehaviour>()).ToList();

        void Set(string name, object value, bool always = false)
        {
            bool changed = !mParameters.TryGetValue(name, out object old) || !Equals(old, value);
            mParameters[name] = value;
            if ((changed || always) && !(value is float))
            {
                Enter(name);
            }
        }

        void Enter(string state)
        {
            if (!enabled || !gameObject.activeInHierarchy)
            {
                return;
            }
            Exit();
            mState = new AnimatorStateInfo { Name = state, length = StateLength };
            mInState = true;
            mTime = 0f;
            foreach (StateMachineBehaviour b in StateMachine())
            {
                EngineLoop.Guard(() => b.OnStateEnter(this, mState, 0));
            }
        }

        void Exit()
        {
            if (!mInState)
            {
                return;
            }
            mInState = false;
            foreach (StateMachineBehaviour b in StateMachine())
            {
                EngineLoop.Guard(() => b.OnStateExit(this, mState, 0));
            }
        }

        internal override void Tick(float deltaTime)
        {
            if (!mInState || !enabled)
            {
                return;
            }
            mTime += deltaTime * speed;
            if (mTime >= StateLength)
            {
                Exit();
            }
        }
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Settable here, and PlaceholderLength unless set; Unity's is read-only.
        /// </summary>
        public float length = AnimationClip.PlaceholderLength;
        public int samples;
        public int channels = 1;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool mute;
        public bool loop;
        public bool playOnAwake = true;
        public int priority = 128;
        [NonSerialized] bool mPlaying;
        [NonSerialized] bool mPaused;
        [NonSerialized] float mTime;

        public bool isPlaying => mPlaying && !mPaused;
        public float time { get { return mTime; } set { mTime = value; } }

        public void Play()
        {
            if (clip == null)
            {
                return;
            }
            mPlaying = true;
            mPaused = false;
            mTime = 0f;
            if (!mute)
            {
                Debug.Log("Audio: " + clip.name + " plays on " + gameObject.name);
            }
        }
        public void PlayOneShot(AudioClip one) { PlayOneShot(one, 1f); }
        /// <summary>
        /// Only logs the clip's name; the volume scale is ignored.
        /// </summary>
        public void PlayOneShot(AudioClip one, float scale)
        {
            if (one != null && !mute)
            {
                Debug.Log("Audio: " + one.name + " plays on " + gameObject.name);
            }
        }
        public void Stop()
        {
            mPlaying = false;
            mPaused = false;
        }
        public void Pause() { mPaused = true; }

        internal override void Tick(float deltaTime)
        {
            if (!isPlaying || clip == null)
            {
                return;
            }
            mTime += deltaTime * pitch;
            if (mTime >= clip.length)
            {
                if (loop)
                {
                    mTime -= clip.length;
                }
                else
                {
                    mPlaying = false;
                }
            }
        }
    }
}

// Stand-in for the DragonBones runtime's animation player (the DragonBones runtime is not available here):
// no armature data is loaded, so every clip exists with a default length and nothing is drawn; the clock is
// advanced by UnityArmatureComponent on each frame. START is sent when a clip starts, COMPLETE when it has played
// its loops; one clip plays at a time.
using System.Collections.Generic;

namespace DragonBones
{
    /// <summary>
    /// The data of one clip. With no armature data every clip is DefaultDuration long; scale stretches one play
    /// (scale 2 makes it last twice as long).
    /// </summary>
    public class AnimationData
    {
        public const float DefaultDuration = 0.5f;

        /// <summary>Length of one play in seconds.</summary>
        public float duration = DefaultDuration;
        /// <summary>Multiplies the length of one play.</summary>
        public float scale = 1f;
        /// <summary>Plays used when Play is asked for -1; 0 loops forever.</summary>
        public int playTimes = 1;
    }

    /// <summary>
    /// The clips of an armature by name. The stand-in has no armature data, so a clip is made with the default
    /// values the first time its name is asked for.
    /// </summary>
    public class AnimationDataTable
    {
        private readonly Dictionary<string, AnimationData> m_Clips = new Dictionary<string, AnimationData>();

        public AnimationData this[string name]
        {
            get
            {
                AnimationData data;
                if (!m_Clips.TryGetValue(name, out data))
                {
                    data = new AnimationData();
                    m_Clips[name] = data;
                }
                return data;
            }
        }
    }

    /// <summary>
    /// One playing clip: its name, how many plays it runs (0 = forever) and how far it has got.
    /// </summary>
    public class AnimationState
    {
        public string name;
        internal int playTimes;
        internal float currentTime;
        internal bool isPlaying;
        internal bool isCompleted;
        internal AnimationData m_Data;
    }

    /// <summary>
    /// Plays the clips of one armature on the armature's clock.
    /// </summary>
    public class Animation
    {
        public float timeScale = 1f;

        private readonly Armature m_Armature;
        private readonly AnimationDataTable m_Animations = new AnimationDataTable();
        private AnimationState m_State;

        internal Animation(Armature armature)
        {
            m_Armature = armature;
        }

        public AnimationDataTable animations
        {
            get { return m_Animations; }
        }

        /// <summary>True once the current clip has played all its loops.</summary>
        public bool isCompleted
        {
            get { return m_State != null && m_State.isCompleted; }
        }

        /// <summary>
        /// Starts the named clip from its beginning (playTimes: 0 loops forever, -1 uses the clip's own count) and
        /// sends START. With no name, resumes the last clip after Stop, or restarts it if it had completed.
        /// </summary>
        public AnimationState Play(string animationName = null, int playTimes = -1)
        {
            if (animationName == null)
            {
                if (m_State == null)
                {
                    return null;
                }
                if (!m_State.isCompleted)
                {
                    m_State.isPlaying = true;
                    return m_State;
                }
                animationName = m_State.name;
                playTimes = m_State.playTimes;
            }

            AnimationData data = m_Animations[animationName];
            AnimationState state = new AnimationState();
            state.name = animationName;
            state.playTimes = playTimes < 0 ? data.playTimes : playTimes;
            state.isPlaying = true;
            state.m_Data = data;
            m_State = state;
            m_Armature.Dispatch(EventObject.START, state);
            return state;
        }

        /// <summary>
        /// Same as Play: clips switch at once and only one plays, so the fade time, layer, group and fade-out mode
        /// (the game's AnimationFadeOutMode) are not used.
        /// </summary>
        public AnimationState FadeIn(string animationName, float fadeInTime, int playTimes, int layer, string group, AnimationFadeOutMode fadeOutMode)
        {
            return Play(animationName, playTimes);
        }

        /// <summary>Pauses the named clip (null: whatever plays); Play() resumes it.</summary>
        public void Stop(string animationName)
        {
            if (m_State != null && (animationName == null || animationName == m_State.name))
            {
                m_State.isPlaying = false;
            }
        }

        /// <summary>
        /// Moves the current clip on by passedTime seconds times timeScale and sends COMPLETE when its last loop ends.
        /// </summary>
        internal void AdvanceTime(float passedTime)
        {
            AnimationState state = m_State;
            if (state == null || !state.isPlaying || state.isCompleted)
            {
                return;
            }
            state.currentTime += passedTime * timeScale;
            if (state.playTimes > 0 && state.currentTime >= state.m_Data.duration * state.m_Data.scale * state.playTimes)
            {
                state.isPlaying = false;
                state.isCompleted = true;
                m_Armature.Dispatch(EventObject.COMPLETE, state);
            }
        }
    }
}

// Stand-in for Unity's player loop (Unity is not available here): StandIn.Step advances one frame (Start, FixedUpdate + physics hook, Update, coroutines/Invoke, Frame hook, LateUpdate, deferred Destroy); Run and Reset for the example and tests.
using System;
using UnityEngine.StandInInternal;

namespace UnityEngine
{
    public static class StandIn
    {
        /// <summary>Raised once per fixed step after FixedUpdate (the physics stand-in steps here).</summary>
        public static event Action FixedStep;

        /// <summary>Raised once per frame after coroutines (async loads, animation clocks).</summary>
        public static event Action Frame;

        /// <summary>Advances exactly one frame of deltaTime unscaled seconds.</summary>
        public static void Step(float deltaTime = 0.02f)
        {
            float scaled = deltaTime * Time.s_TimeScale;
            Time.s_FrameCount++;
            Time.s_RealTime += deltaTime;
            Time.s_Time += scaled;

            RunStarts();

            int fixedSteps = 0;
            while (Time.s_FixedDeltaTime > 0f && Time.s_FixedTime + Time.s_FixedDeltaTime <= Time.s_Time + 1e-6 && fixedSteps++ < 100)
            {
                Time.s_FixedTime += Time.s_FixedDeltaTime;
                Time.s_DeltaTime = Time.s_FixedDeltaTime;
                Broadcast("FixedUpdate");
                Raise(FixedStep);
            }
            Time.s_DeltaTime = scaled;

            RunStarts();
            Broadcast("Update");
            Scheduler.Tick();
            Raise(Frame);
            Broadcast("LateUpdate");
            Lifecycle.FlushDestroys();
        }

        /// <summary>Steps frames of deltaTime until that much unscaled time has passed.</summary>
        public static void Run(float seconds, float deltaTime = 0.02f)
        {
            int frames = (int)Math.Round(seconds / deltaTime);
            for (int i = 0; i < frames; i++)
            {
                Step(deltaTime);
            }
        }

        /// <summary>Destroys every object and clears time, coroutines, invokes, prefs and the Quit flag.</summary>
        public static void Reset()
        {
            foreach (GameObject go in Registry.GameObjects())
            {
                if (!go.m_Destroyed && go.transform.m_Parent == null)
                {
                    Lifecycle.DestroyNow(go);
                }
            }
            Lifecycle.FlushDestroys();
            Registry.Clear();
            Lifecycle.Clear();
            Scheduler.Clear();
            Time.Reset();
            Application.Reset();
            PlayerPrefs.Reset();
        }

        static void RunStarts()
        {
            foreach (Component c in Registry.Components())
            {
                if (!c.m_Started && c.m_Awoken && !c.m_Destroyed && c.IsEnabledForLoop && c.m_GameObject.activeInHierarchy)
                {
                    c.m_Started = true;
                    Messages.Send(c, "Start");
                }
            }
        }

        static void Broadcast(string message)
        {
            foreach (Component c in Registry.Components())
            {
                if (c.m_Started && !c.m_Destroyed && c.IsEnabledForLoop && c.m_GameObject.activeInHierarchy)
                {
                    Messages.Send(c, message);
                }
            }
        }

        static void Raise(Action hook)
        {
            if (hook == null)
            {
                return;
            }
            foreach (Action handler in hook.GetInvocationList())
            {
                try
                {
                    handler();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}

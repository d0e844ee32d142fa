// Stand-in for the engine's host loop (not the engine itself): the loaded scene's objects, the clock and the Invoke timers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static readonly List<Component> components = new List<Component>();
        public static Action<string> buildScene;
        public static bool quit;
        static float time;
        static readonly List<(float due, MonoBehaviour behaviour, string method)> timers = new List<(float, MonoBehaviour, string)>();

        public static void Schedule(MonoBehaviour behaviour, string method, float delay) => timers.Add((time + delay, behaviour, method));

        /// <summary>Moves the clock on, running the Invoke calls that fall due in time order.</summary>
        public static void Advance(float seconds)
        {
            float end = time + seconds;
            while (timers.Count > 0)
            {
                var timer = timers.MinBy(t => t.due);
                if (timer.due > end)
                {
                    break;
                }
                timers.Remove(timer);
                time = timer.due;
                Call(timer.behaviour, timer.method);
            }
            time = end;
        }

        public static void Load(string scene)
        {
            objects.Clear();
            components.Clear();
            timers.Clear();
            buildScene(scene);
            foreach (Component component in components.ToList())
            {
                Call(component, "Start");
            }
        }

        public static void Quit()
        {
            foreach (Component component in components.ToList())
            {
                Call(component, "OnApplicationQuit");
            }
            quit = true;
        }

        /// <summary>Calls a method by name, private ones too, as the engine calls its messages.</summary>
        public static void Call(object target, string method)
        {
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }
}

// Stand-in for the Unity engine, which can't be had here. It is not Unity: it holds only the
// members that the ad scripts, the IronSource stand-in and the hosts call, enough to run them.
namespace UnityEngine
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Reflection;

    public class Object
    {
        /// <summary>
        /// Sends OnDisable to each component, then drops the object with its coroutines and invokes.
        /// </summary>
        public static void Destroy(GameObject target)
        {
            StandInPlayerLoop.objects.Remove(target);
            foreach (Component component in target.components)
            {
                StandInPlayerLoop.Send(component, "OnDisable");
            }

            StandInPlayerLoop.coroutines.RemoveAll(coroutine => coroutine.owner.gameObject == target);
        }

        public static T FindObjectOfType<T>() where T : Component
        {
            foreach (GameObject target in StandInPlayerLoop.objects)
            {
                foreach (Component component in target.components)
                {
                    if (component is T found)
                    {
                        return found;
                    }
                }
            }

            return null;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject()
        {
            StandInPlayerLoop.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            StandInPlayerLoop.Send(component, "OnEnable");
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        /// <summary>
        /// Calls the named method on every component of this GameObject that has one.
        /// </summary>
        public void SendMessage(string methodName, SendMessageOptions options)
        {
            foreach (Component component in gameObject.components.ToArray())
            {
                StandInPlayerLoop.Send(component, methodName);
            }
        }
    }

    public class MonoBehaviour : Component
    {
        /// <summary>
        /// Calls the named method once the frames' time has passed the delay.
        /// </summary>
        public void Invoke(string methodName, float time)
        {
            StartCoroutine(InvokeAt(methodName, StandInPlayerLoop.time + time));
        }

        /// <summary>
        /// Runs the routine up to its first yield now, then one step a frame.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = this, routine = routine };
            if (routine.MoveNext())
            {
                StandInPlayerLoop.coroutines.Add(coroutine);
            }

            return coroutine;
        }

        IEnumerator InvokeAt(string methodName, float due)
        {
            while (StandInPlayerLoop.time < due)
            {
                yield return null;
            }

            StandInPlayerLoop.Send(this, methodName);
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
    }

    public enum SendMessageOptions
    {
        DontRequireReceiver,
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork,
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Time
    {
        public static float unscaledDeltaTime { get; internal set; }
    }

    public static class Application
    {
        public static bool isPlaying { get; private set; } = true;

        /// <summary>
        /// The device's state, which the host may set (offline: NotReachable).
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static void Quit()
        {
            isPlaying = false;
        }
    }

    /// <summary>
    /// The stand-in's own, in place of Unity's player loop, which has no public API: the host runs
    /// frames and pauses or resumes the app through it. Time is scaled by 1.
    /// </summary>
    public static class StandInPlayerLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static float time;

        /// <summary>
        /// Calls Update on every behaviour, then steps each coroutine that was waiting before it.
        /// </summary>
        public static void Frame(float seconds)
        {
            Time.unscaledDeltaTime = seconds;
            time += seconds;
            Coroutine[] waiting = coroutines.ToArray();
            SendToAll("Update");
            foreach (Coroutine coroutine in waiting)
            {
                if (coroutines.Contains(coroutine) && !coroutine.routine.MoveNext())
                {
                    coroutines.Remove(coroutine);
                }
            }
        }

        public static void Pause(bool paused)
        {
            SendToAll("OnApplicationPause", paused);
        }

        static void SendToAll(string methodName, params object[] args)
        {
            foreach (GameObject target in objects.ToArray())
            {
                foreach (Component component in target.components.ToArray())
                {
                    Send(component, methodName, args);
                }
            }
        }

        /// <summary>
        /// Unity's messages are methods of any access, found by name.
        /// </summary>
        internal static void Send(Component component, string methodName, params object[] args)
        {
            MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(component, args);
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// The scripts import this namespace and use none of its types.
    /// </summary>
    internal static class NoTypeUsed
    {
    }
}

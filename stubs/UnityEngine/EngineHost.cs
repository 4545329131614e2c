// Stand-in for the game engine: the host part that runs the scripts. The example and the tests
// call it where the engine would run a frame, load a scene's serialized fields or unload it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        private const BindingFlags InstanceMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly object _laterLock = new object();
        private static List<Action> _later = new List<Action>();

        /// <summary>
        /// True while work is queued for the next frame.
        /// </summary>
        public static bool Busy
        {
            get
            {
                lock (_laterLock)
                {
                    return _later.Count > 0;
                }
            }
        }

        /// <summary>
        /// Queues an action for the start of the next frame, from any thread.
        /// </summary>
        internal static void Later(Action action)
        {
            lock (_laterLock)
            {
                _later.Add(action);
            }
        }

        /// <summary>
        /// One frame: the queued actions, then Start once for each enabled component before its
        /// first Update, then Update on each enabled component of an active object.
        /// </summary>
        public static void RunFrame()
        {
            List<Action> due;
            lock (_laterLock)
            {
                due = _later;
                _later = new List<Action>();
            }

            foreach (var action in due)
            {
                Run(action);
            }

            var behaviours = Objects.Where(o => o.ActiveInHierarchy).SelectMany(o => o.Components)
                .OfType<MonoBehaviour>().Where(o => o.enabled).ToArray();
            foreach (var behaviour in behaviours.Where(o => !o.Started))
            {
                behaviour.Started = true;
                Call(behaviour, "Start", null);
            }

            foreach (var behaviour in behaviours)
            {
                Call(behaviour, "Update", null);
            }
        }

        /// <summary>
        /// Sets a serialized field, as loading a scene does.
        /// </summary>
        public static void SetField(object target, string fieldName, object value)
        {
            target.GetType().GetField(fieldName, InstanceMembers).SetValue(target, value);
        }

        /// <summary>
        /// Reads a serialized or private field, as the inspector does.
        /// </summary>
        public static T GetField<T>(object target, string fieldName)
        {
            return (T)target.GetType().GetField(fieldName, InstanceMembers).GetValue(target);
        }

        /// <summary>
        /// Unloads everything: destroys every object and drops the queued actions.
        /// </summary>
        public static void Reset()
        {
            foreach (var gameObject in Objects.ToArray())
            {
                Object.Destroy(gameObject);
            }

            lock (_laterLock)
            {
                _later.Clear();
            }
        }

        internal static void Call(Component component, string methodName, object value)
        {
            var method = component.GetType().GetMethod(methodName, InstanceMembers);
            if (method != null)
            {
                Run(() => method.Invoke(component, BindingFlags.DoNotWrapExceptions, null,
                    method.GetParameters().Length == 0 ? null : new[] { value }, null));
            }
        }

        // As in the engine, an exception in a script is logged and the frame goes on.
        private static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }
    }
}

// Stand-in for the game engine: the scene objects and components that the scripts use. It draws
// nothing; EngineHost runs the engine's calls into the scripts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        /// <summary>
        /// Runs OnDestroy and takes the component, or the object with all its components and
        /// children, out of play.
        /// </summary>
        public static void Destroy(Object obj)
        {
            // The object leaves play here at once, inside whatever called Destroy, unlike Unity,
            // which delays destruction until the current frame's updates are done.
            if (obj != null)
            {
                obj.TakeOutOfPlay();
            }
        }

        // No level is ever unloaded here, so every object already survives a level load.
        public static void DontDestroyOnLoad(Object target)
        {
        }

        internal virtual void TakeOutOfPlay()
        {
        }

        public override string ToString()
        {
            // This stub gives just the name, while Unity's ToString adds the type in brackets
            // after it.
            return name;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>() where T : class
        {
            return gameObject.GetComponent<T>();
        }

        internal override void TakeOutOfPlay()
        {
            if (gameObject.Components.Remove(this))
            {
                EngineHost.Call(this, "OnDestroy", null);
            }
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool Started;
    }

    public class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        private readonly Transform _transform;
        private bool _activeSelf = true;

        public GameObject(string name)
        {
            this.name = name;
            _transform = AddComponent<Transform>();
            EngineHost.Objects.Add(this);
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        internal bool ActiveInHierarchy
        {
            get { return _activeSelf && (_transform.parent == null || _transform.parent.gameObject.ActiveInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // Only the flag changes in this stub; Unity's SetActive also runs OnEnable or
            // OnDisable on the object's behaviours.
            _activeSelf = value;
        }

        /// <summary>
        /// Adds the component and runs its Awake at once.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            var component = (T)Activator.CreateInstance(typeof(T), true);
            component.name = name;
            component.gameObject = this;
            Components.Add(component);
            // Awake runs here even when the object is inactive, unlike Unity, which holds it back
            // until the object is first activated.
            EngineHost.Call(component, "Awake", null);
            return component;
        }

        public T GetComponent<T>() where T : class
        {
            return Components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class
        {
            var found = new List<T>();
            if (includeInactive || ActiveInHierarchy)
            {
                found.AddRange(Components.OfType<T>());
            }

            foreach (var child in _transform.Children)
            {
                found.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
            }

            return found.ToArray();
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null);
        }

        /// <summary>
        /// Calls the named method on each component of this object that has one.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (var component in Components.ToArray())
            {
                EngineHost.Call(component, methodName, value);
            }
        }

        internal override void TakeOutOfPlay()
        {
            foreach (var child in _transform.Children.ToArray())
            {
                child.gameObject.TakeOutOfPlay();
            }

            foreach (var component in Components.ToArray())
            {
                component.TakeOutOfPlay();
            }

            _transform.parent = null;
            EngineHost.Objects.Remove(this);
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> Children = new List<Transform>();
        private Transform _parent;

        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get { return _parent; }
            set
            {
                if (_parent != null)
                {
                    _parent.Children.Remove(this);
                }

                _parent = value;
                if (_parent != null)
                {
                    _parent.Children.Add(this);
                }
            }
        }

        public Transform FindChild(string name)
        {
            return Children.FirstOrDefault(o => o.gameObject.name == name);
        }
    }
}

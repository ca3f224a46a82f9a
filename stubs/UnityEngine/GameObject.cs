// Stand-in for the Unity engine: GameObject (activation, components, lookups).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _dontDestroy;
        internal bool _isPrefab;
        private Transform _transform;

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            EngineHost.Register(this);
        }

        // Used by the cloner: no transform, not registered yet.
        internal GameObject(string name, bool bare)
        {
            this.name = name;
        }

        public Transform transform => _transform;
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => _activeSelf;

        // Prefab assets live outside the world: never active in the hierarchy.
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = _transform; !(t is null); t = t._parent)
                {
                    GameObject go = t._gameObject;
                    if (!go._activeSelf || go._isPrefab || go._destroyed)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        internal bool InWorld => !_destroyed && !_transform.root._gameObject._isPrefab;

        public void SetActive(bool value)
        {
            if (_activeSelf != value)
            {
                _activeSelf = value;
                EngineHost.Refresh(this, true);
            }
        }

        internal void Attach(Component c)
        {
            c._gameObject = this;
            if (c is Transform t)
            {
                _transform = t;
                _components.Insert(0, t);
            }
            else
            {
                _components.Add(c);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) || typeof(UnityEngine.EventSystems.UIBehaviour).IsAssignableFrom(type) || type == typeof(Canvas))
            {
                MakeRect();
                if (type == typeof(RectTransform))
                {
                    return _transform;
                }
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            EngineHost.Refresh(this, false);
            return c;
        }

        // Unity swaps the Transform for a RectTransform when a UI component is added.
        private void MakeRect()
        {
            if (_transform is RectTransform)
            {
                return;
            }
            Transform old = _transform;
            var rect = new RectTransform();
            _components.Remove(old);
            Attach(rect);
            rect.CopyFrom(old);
            Transform parent = old._parent;
            if (parent != null)
            {
                parent._children[parent._children.IndexOf(old)] = rect;
            }
            rect._parent = parent;
            rect._children.AddRange(old._children);
            foreach (Transform child in rect._children)
            {
                child._parent = rect;
            }
            old._destroyed = true;
        }

        public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();

        public Component GetComponent(Type type) => _components.FirstOrDefault(type.IsInstanceOfType);

        // Unlike Unity's default these also search inactive children (the scenes wire hidden screens).
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            Collect(_transform, found);
            return found.ToArray();
        }

        private static void Collect<T>(Transform t, List<T> found)
        {
            found.AddRange(t._gameObject._components.OfType<T>());
            foreach (Transform child in t._children)
            {
                Collect(child, found);
            }
        }

        internal T GetComponentInParent<T>()
        {
            for (Transform t = _transform; !(t is null); t = t._parent)
            {
                T c = t._gameObject.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default;
        }

        public static GameObject Find(string name)
        {
            return EngineHost.AllObjects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }
    }
}

// Stand-in for Unity's UnityEngine.GameObject (engine is not rebuilt).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeSelfValue = true;
        [NonSerialized] internal bool isTemplate;
        [NonSerialized] internal bool dontDestroyOnLoad;
        [NonSerialized] Transform transformValue;

        public string tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false, false)
        {
        }

        internal GameObject(string name, bool template, bool rect)
        {
            this.name = name;
            isTemplate = template;
            transformValue = rect ? new RectTransform() : new Transform();
            transformValue.gameObjectValue = this;
            components.Add(transformValue);
            UnityHost.Register(this);
        }

        public Transform transform
        {
            get { return transformValue; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return activeSelfValue; }
        }

        public bool activeInHierarchy
        {
            get { return !destroyed && !isTemplate && ActiveInTree; }
        }

        // Active up to the root, also for a prefab template (which is never in the scene).
        internal bool ActiveInTree
        {
            get
            {
                for (Transform t = transformValue; t != null; t = t.parentValue)
                {
                    if (!t.gameObjectValue.activeSelfValue)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// A destroyed object is ignored here without error, unlike Unity, which throws
        /// MissingReferenceException.
        /// </summary>
        public void SetActive(bool value)
        {
            if (activeSelfValue == value || destroyed)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            activeSelfValue = value;
            bool isActive = activeInHierarchy;
            if (wasActive != isActive)
            {
                UnityHost.HierarchyActiveChanged(this, isActive);
            }
        }

        /// <summary>
        /// A tag that is not defined just gives false here, unlike Unity, which reports it as an
        /// error.
        /// </summary>
        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        internal void ReplaceTransform(Transform newTransform)
        {
            components[components.IndexOf(transformValue)] = newTransform;
            transformValue = newTransform;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform))
            {
                return transformValue.ToRectTransform();
            }
            Component c = (Component)Activator.CreateInstance(componentType);
            c.gameObjectValue = this;
            components.Add(c);
            UnityHost.ComponentAdded(c);
            return c;
        }

        internal Component AddComponentSilently(Type componentType)
        {
            if (componentType == typeof(RectTransform) || componentType == typeof(Transform))
            {
                return componentType == typeof(RectTransform) ? transformValue.ToRectTransform() : transformValue;
            }
            Component c = (Component)Activator.CreateInstance(componentType);
            c.gameObjectValue = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            CollectComponents(typeof(T), found, false, false);
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            if (includeInactive || ActiveInTree)
            {
                CollectComponents(typeof(T), found, true, includeInactive);
            }
            return found.Count > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            if (includeInactive || ActiveInTree)
            {
                CollectComponents(typeof(T), found, true, includeInactive);
            }
            return found.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transformValue; t != null; t = t.parentValue)
            {
                if (t.gameObjectValue.ActiveInTree)
                {
                    Component c = t.gameObjectValue.GetComponent(typeof(T));
                    if (c != null)
                    {
                        return (T)(object)c;
                    }
                }
            }
            return default(T);
        }

        void CollectComponents<T>(Type type, List<T> found, bool recursive, bool includeInactive)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    found.Add((T)(object)c);
                }
            }
            if (!recursive)
            {
                return;
            }
            foreach (Transform child in transformValue.children)
            {
                if (includeInactive || child.gameObjectValue.activeSelfValue)
                {
                    child.gameObjectValue.CollectComponents(type, found, true, includeInactive);
                }
            }
        }

        public static GameObject Find(string name)
        {
            return UnityHost.FindActiveGameObject(name);
        }

    }
}

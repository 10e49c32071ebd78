// Stand-in for Unity's UnityEngine.Component (engine is not rebuilt).
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject gameObjectValue;

        public GameObject gameObject
        {
            get { return gameObjectValue; }
        }

        public Transform transform
        {
            get { return gameObjectValue.transform; }
        }

        public override string name
        {
            get { return gameObjectValue.name; }
            set { gameObjectValue.name = value; }
        }

        public string tag
        {
            get { return gameObjectValue.tag; }
            set { gameObjectValue.tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return gameObjectValue.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return gameObjectValue.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return gameObjectValue.GetComponent(type);
        }

        public Component GetComponent(string type)
        {
            return gameObjectValue.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return gameObjectValue.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObjectValue.GetComponentInChildren<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return gameObjectValue.GetComponentInChildren<T>(includeInactive);
        }

        public Component GetComponentInChildren(Type type)
        {
            return gameObjectValue.GetComponentInChildren(type);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObjectValue.GetComponentsInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return gameObjectValue.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return gameObjectValue.GetComponentInParent<T>();
        }
    }
}

// Stand-in for Unity's UnityEngine.Component (engine is not rebuilt).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's Component, this stub has no tag, CompareTag, TryGetComponent or SendMessage.
    /// </summary>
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

        public T GetComponent<T>()
        {
            return gameObjectValue.GetComponent<T>();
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

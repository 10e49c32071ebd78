// Stand-in for Unity's UnityEngine.Transform (engine is not rebuilt).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Each transform keeps a parent pointer and an ordered child list, and stores only its local
    /// position, rotation and scale. World position, rotation and scale are worked out on each read
    /// by walking up the parent chain. SetParent turns world values back into local ones and tells
    /// UnityHost when the object's active state in the hierarchy flips.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentValue;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        Vector3 localPositionValue;
        Quaternion localRotationValue = Quaternion.identity;
        Vector3 localScaleValue = Vector3.one;

        public Transform parent
        {
            get { return parentValue; }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentValue != null)
                {
                    t = t.parentValue;
                }
                return t;
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Vector3 localPosition
        {
            get { return GetLocalPosition(); }
            set { SetLocalPosition(value); }
        }

        internal virtual Vector3 GetLocalPosition()
        {
            return localPositionValue;
        }

        internal virtual void SetLocalPosition(Vector3 value)
        {
            localPositionValue = value;
        }

        public Quaternion localRotation
        {
            get { return localRotationValue; }
            set { localRotationValue = value; }
        }

        public Vector3 localScale
        {
            get { return localScaleValue; }
            set { localScaleValue = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotationValue.eulerAngles; }
            set { localRotationValue = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return parentValue == null ? localPosition : parentValue.TransformPoint(localPosition); }
            set { localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue; }
            set { localRotationValue = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        /// <summary>
        /// The world scale here is the axis-by-axis product of the local scales up the chain and
        /// ignores rotation, whereas Unity derives lossyScale from the world matrix, so the two
        /// differ under rotated parents.
        /// </summary>
        public Vector3 lossyScale
        {
            get { return parentValue == null ? localScaleValue : Vector3.Scale(parentValue.lossyScale, localScaleValue); }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localPosition + localRotationValue * Vector3.Scale(localScaleValue, point);
            return parentValue == null ? p : parentValue.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = parentValue == null ? point : parentValue.InverseTransformPoint(point);
            p = Quaternion.Inverse(localRotationValue) * (p - localPosition);
            return new Vector3(Divide(p.x, localScaleValue.x), Divide(p.y, localScaleValue.y), Divide(p.z, localScaleValue.z));
        }

        static float Divide(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == parentValue)
            {
                return;
            }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            bool wasActive = gameObjectValue.activeInHierarchy;
            if (parentValue != null)
            {
                parentValue.children.Remove(this);
            }
            parentValue = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
                localScaleValue = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
            bool isActive = gameObjectValue.activeInHierarchy;
            if (wasActive != isActive)
            {
                UnityHost.HierarchyActiveChanged(gameObjectValue, isActive);
            }
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count)
            {
                throw new UnityException("Transform child out of bounds");
            }
            return children[index];
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform found = null;
                foreach (Transform child in t.children)
                {
                    if (child.name == part)
                    {
                        found = child;
                        break;
                    }
                }
                if (found == null)
                {
                    return null;
                }
                t = found;
            }
            return t;
        }

        // Unity 5 name of Find.
        public Transform FindChild(string n)
        {
            return Find(n);
        }

        public void DetachChildren()
        {
            foreach (Transform child in children.ToArray())
            {
                child.SetParent(null, true);
            }
        }

        List<Transform> Siblings()
        {
            return parentValue != null ? parentValue.children : null;
        }

        public int GetSiblingIndex()
        {
            List<Transform> siblings = Siblings();
            return siblings == null ? UnityHost.RootIndex(gameObjectValue) : siblings.IndexOf(this);
        }

        /// <summary>
        /// A root object has no sibling list here, so the call does nothing, whereas Unity reorders
        /// it among the scene's root objects.
        /// </summary>
        public void SetSiblingIndex(int index)
        {
            List<Transform> siblings = Siblings();
            if (siblings == null)
            {
                return;
            }
            siblings.Remove(this);
            siblings.Insert(Mathf.Clamp(index, 0, siblings.Count), this);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        // Walks the children by index, as Unity's enumerator does.
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < children.Count; i++)
            {
                yield return children[i];
            }
        }

        internal RectTransform ToRectTransform()
        {
            RectTransform rt = this as RectTransform;
            if (rt != null)
            {
                return rt;
            }
            rt = new RectTransform();
            rt.gameObjectValue = gameObjectValue;
            rt.parentValue = parentValue;
            rt.SetLocalPosition(localPositionValue);
            rt.localRotationValue = localRotationValue;
            rt.localScaleValue = localScaleValue;
            if (parentValue != null)
            {
                parentValue.children[parentValue.children.IndexOf(this)] = rt;
            }
            foreach (Transform child in children)
            {
                child.parentValue = rt;
                rt.children.Add(child);
            }
            children.Clear();
            gameObjectValue.ReplaceTransform(rt);
            destroyed = true;
            return rt;
        }
    }
}

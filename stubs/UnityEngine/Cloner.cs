// Part of the stand-in's Object.Instantiate (engine is not rebuilt): copies a hierarchy the way Unity's serializer does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Object.Pose? pose)
        {
            if (ReferenceEquals(original, null) || original.destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject sourceRoot = original as GameObject ?? ((Component)original).gameObject;

            GameObject root = CloneTree(sourceRoot, map);
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
                    Behaviour b = pair.Key as Behaviour;
                    if (b != null)
                    {
                        ((Behaviour)pair.Value).enabledValue = b.enabledValue;
                    }
                }
            }
            root.name = sourceRoot.name + "(Clone)";

            Transform source = sourceRoot.transform;
            Transform t = root.transform;
            if (parent != null)
            {
                t.parentValue = parent;
                parent.children.Add(t);
            }
            if (pose.HasValue)
            {
                t.position = pose.Value.position;
                t.rotation = pose.Value.rotation;
            }
            else if (parent == null || worldPositionStays)
            {
                t.position = source.position;
                t.rotation = source.rotation;
            }
            UnityHost.HierarchyCreated(root);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject clone = new GameObject(source.name, false, source.transform is RectTransform);
            clone.activeSelfValue = source.activeSelfValue;
            clone.tag = source.tag;
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (Component c in source.components)
            {
                if (!c.destroyed && !(c is Transform))
                {
                    map[c] = clone.AddComponentSilently(c.GetType());
                }
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childClone = CloneTree(child.gameObjectValue, map);
                childClone.transform.parentValue = clone.transform;
                clone.transform.children.Add(childClone.transform);
            }
            return clone;
        }

        static object NewInstance(Type type)
        {
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(type, true);
            }
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        // Built-in (stand-in) types keep all their state; the game's scripts only public and [SerializeField] fields.
        static bool IsBuiltIn(Type type)
        {
            return type.Assembly == typeof(Object).Assembly;
        }

        static void CopyFields(object source, object target, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool builtIn = IsBuiltIn(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized)
                    {
                        continue;
                    }
                    if (!builtIn && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
                    {
                        continue;
                    }
                    object value;
                    if (TryCopy(f.GetValue(source), f.FieldType, map, out value))
                    {
                        f.SetValue(target, value);
                    }
                }
            }
        }

        static bool TryCopy(object value, Type fieldType, Dictionary<object, object> map, out object result)
        {
            result = null;
            if (typeof(Delegate).IsAssignableFrom(fieldType))
            {
                return false;
            }
            // Null stays null here, while Unity's serializer has no null for a field of the game's
            // [Serializable] class and gives the clone a new instance instead.
            if (value == null)
            {
                return true;
            }
            Type type = value.GetType();
            // Any struct is copied, even one without [Serializable], which Unity's serializer
            // would skip.
            if (type.IsPrimitive || type.IsEnum || value is string || type.IsValueType)
            {
                result = value;
                return true;
            }
            Object o = value as Object;
            if (!ReferenceEquals(o, null))
            {
                object mapped;
                result = map.TryGetValue(o, out mapped) ? mapped : o;
                return true;
            }
            // Nested arrays and lists are copied too, though Unity's serializer skips a collection
            // inside a collection.
            if (type.IsArray)
            {
                Type elementType = type.GetElementType();
                Array source = (Array)value;
                Array copy = Array.CreateInstance(elementType, source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    object element;
                    if (!TryCopy(source.GetValue(i), elementType, map, out element))
                    {
                        return false;
                    }
                    copy.SetValue(element, i);
                }
                result = copy;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type elementType = type.GetGenericArguments()[0];
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    object element;
                    if (!TryCopy(item, elementType, map, out element))
                    {
                        return false;
                    }
                    copy.Add(element);
                }
                result = copy;
                return true;
            }
            // Unity serializes the game's [Serializable] classes by value; system collections other than List are not serialized.
            if (type.IsSerializable && (type.Namespace == null || !type.Namespace.StartsWith("System")))
            {
                // The copy is built as the value's own type, while Unity's serializer without
                // [SerializeReference] builds the field's declared type, so a subclass loses its
                // extra fields.
                object copy = NewInstance(type);
                // There is no depth limit here, whereas Unity stops serializing nested
                // [Serializable] classes after ten levels.
                CopyFields(value, copy, type, map);
                UnityEvent unityEvent = copy as UnityEvent;
                if (unityEvent != null)
                {
                    unityEvent.CopyPersistentCalls((UnityEvent)value, map);
                }
                result = copy;
                return true;
            }
            return false;
        }
    }
}

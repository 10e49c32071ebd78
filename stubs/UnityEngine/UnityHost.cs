// The stand-in engine's driver (Unity's player loop is not rebuilt): the host (example, tests) advances frames and presses keys through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Holds the registered objects, behaviours, coroutines and delayed destroys in static lists
    /// and drives them frame by frame. Step advances Time and Input, completes scene loads and runs
    /// queued Start calls. It then sends Update to started, active and enabled behaviours, resumes
    /// the coroutines that are ready and destroys what is due. Activation sends Awake once, then
    /// OnEnable to an enabled behaviour, and queues its Start; deactivation stops the behaviour's
    /// coroutines and sends OnDisable. Message methods are found by reflection and cached per type.
    /// </summary>
    public static class UnityHost
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> messageCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        // Advances one frame: time, scene loads, Start, Update, coroutines, destroys.
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += Time.deltaTime;
            // realtimeSinceStartup grows by the simulated step here, whereas Unity's follows
            // wall-clock time.
            Time.realtimeSinceStartup += deltaTime;
            Time.renderedFrameCount++;
            Input.BeginFrame();

            SceneManager.CompletePendingLoads();
            RunStarts();
            // Update is the only per-frame message this host sends; it sends no FixedUpdate or
            // LateUpdate, which Unity calls every frame.
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started && mb.isActiveAndEnabled)
                {
                    Send(mb, "Update");
                }
            }
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && c.lastStepFrame != Time.renderedFrameCount && IsReady(c))
                {
                    Advance(c);
                }
            }
            ProcessDestroys();
        }

        // Set by Application.Quit: the run ends there.
        public static bool hasQuit { get; internal set; }

        public static void Run(float seconds, float deltaTime)
        {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / deltaTime - 1e-4));
            for (int i = 0; i < frames && !hasQuit; i++)
            {
                Step(deltaTime);
            }
        }

        // GetKeyDown is true in the next frame, GetKey until ReleaseKey.
        public static void PressKey(KeyCode key)
        {
            Input.pressedSinceLastFrame.Add(key);
            Input.held.Add(key);
        }

        public static void ReleaseKey(KeyCode key)
        {
            Input.held.Remove(key);
        }

        // Drops every object, coroutine and loaded resource and rewinds time, so a test starts clean.
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parentValue == null)
                {
                    DestroyNow(go);
                }
            }
            objects.Clear();
            behaviours.Clear();
            startQueue.Clear();
            coroutines.Clear();
            pendingDestroys.Clear();
            Resources.Reset();
            SceneManager.Reset();
            Input.Reset();
            Time.Reset();
            hasQuit = false;
        }

        // A single-mode scene load drops the scene's root objects, except those kept by DontDestroyOnLoad.
        internal static void UnloadScene()
        {
            foreach (GameObject go in SceneObjects())
            {
                if (!go.destroyed && go.transform.parentValue == null && !go.dontDestroyOnLoad)
                {
                    DestroyNow(go);
                }
            }
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && !go.isTemplate)
                {
                    yield return go;
                }
            }
        }

        internal static int RootIndex(GameObject go)
        {
            int index = 0;
            foreach (GameObject other in SceneObjects())
            {
                if (other == go)
                {
                    return index;
                }
                if (other.transform.parentValue == null)
                {
                    index++;
                }
            }
            return 0;
        }

        internal static IEnumerable<Object> FindLiveObjects(Type type)
        {
            foreach (GameObject go in SceneObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.destroyed && type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
            }
        }

        // Finds an active object by name, or by path "a/b".
        internal static GameObject FindActiveGameObject(string name)
        {
            if (name.IndexOf('/') < 0)
            {
                foreach (GameObject go in SceneObjects())
                {
                    if (go.name == name && go.activeInHierarchy)
                    {
                        return go;
                    }
                }
                return null;
            }
            int slash = name.IndexOf('/');
            string first = name.Substring(0, slash);
            string rest = name.Substring(slash + 1);
            foreach (GameObject go in SceneObjects())
            {
                if (go.name != first)
                {
                    continue;
                }
                Transform t = go.transform.Find(rest);
                if (t != null && t.gameObject.activeInHierarchy)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null)
            {
                return;
            }
            behaviours.Add(mb);
            if (c.gameObjectValue.activeInHierarchy)
            {
                Activate(mb);
            }
        }

        // Registers the behaviours of a hierarchy built silently (a clone), then wakes the active ones.
        internal static void HierarchyCreated(GameObject root)
        {
            List<MonoBehaviour> created = new List<MonoBehaviour>();
            CollectBehaviours(root.transform, created, false);
            behaviours.AddRange(created);
            if (root.activeInHierarchy)
            {
                HierarchyActiveChanged(root, true);
            }
        }

        static void CollectBehaviours(Transform t, List<MonoBehaviour> found, bool activeOnly)
        {
            if (activeOnly && !t.gameObjectValue.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in t.gameObjectValue.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.destroyed)
                {
                    found.Add(mb);
                }
            }
            foreach (Transform child in t.children.ToArray())
            {
                CollectBehaviours(child, found, activeOnly);
            }
        }

        internal static void HierarchyActiveChanged(GameObject go, bool active)
        {
            if (active)
            {
                List<MonoBehaviour> found = new List<MonoBehaviour>();
                CollectBehaviours(go.transform, found, true);
                foreach (MonoBehaviour mb in found)
                {
                    if (!mb.destroyed && mb.gameObjectValue.activeInHierarchy)
                    {
                        Activate(mb);
                    }
                }
            }
            else
            {
                List<MonoBehaviour> found = new List<MonoBehaviour>();
                CollectBehaviours(go.transform, found, false);
                foreach (MonoBehaviour mb in found)
                {
                    Deactivate(mb);
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || mb.destroyed || !mb.gameObjectValue.activeInHierarchy)
            {
                return;
            }
            if (mb.enabledValue)
            {
                Activate(mb);
            }
            else if (mb.onEnableCalled)
            {
                mb.onEnableCalled = false;
                Send(mb, "OnDisable");
            }
        }

        static void Activate(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabledValue && !mb.onEnableCalled && !mb.destroyed && mb.gameObjectValue.activeInHierarchy)
            {
                mb.onEnableCalled = true;
                Send(mb, "OnEnable");
                if (!mb.started && !mb.startQueued)
                {
                    mb.startQueued = true;
                    startQueue.Add(mb);
                }
            }
        }

        // On deactivation Unity calls OnDisable and stops the object's coroutines.
        static void Deactivate(MonoBehaviour mb)
        {
            StopAllCoroutines(mb);
            if (mb.onEnableCalled)
            {
                mb.onEnableCalled = false;
                Send(mb, "OnDisable");
            }
        }

        static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                MonoBehaviour[] queued = startQueue.ToArray();
                startQueue.Clear();
                foreach (MonoBehaviour mb in queued)
                {
                    mb.startQueued = false;
                    if (!mb.started && !mb.destroyed && mb.isActiveAndEnabled)
                    {
                        mb.started = true;
                        Send(mb, "Start");
                    }
                }
            }
        }

        static MethodInfo FindMessage(Type type, string message)
        {
            Dictionary<string, MethodInfo> methods;
            if (!messageCache.TryGetValue(type, out methods))
            {
                methods = new Dictionary<string, MethodInfo>();
                messageCache[type] = methods;
            }
            MethodInfo method;
            if (!methods.TryGetValue(message, out method))
            {
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                    if (method != null)
                    {
                        break;
                    }
                }
                methods[message] = method;
            }
            return method;
        }

        // Calls a life-cycle method; as in Unity, an exception is logged and the frame goes on.
        static void Send(MonoBehaviour mb, string message)
        {
            MethodInfo method = FindMessage(mb.GetType(), message);
            if (method == null)
            {
                return;
            }
            try
            {
                IEnumerator routine = method.Invoke(mb, null) as IEnumerator;
                if (routine != null)
                {
                    StartCoroutine(mb, routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObjectValue.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (ReferenceEquals(c.owner, owner))
                {
                    Finish(c);
                }
            }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
        }

        static bool IsReady(Coroutine c)
        {
            if (c.resumeTime >= 0f)
            {
                return Time.time >= c.resumeTime;
            }
            if (c.waitFor != null)
            {
                return c.waitFor.done;
            }
            return true;
        }

        // Runs a coroutine up to its next yield; nested enumerators run at once, as in Unity.
        static void Advance(Coroutine c)
        {
            c.lastStepFrame = Time.renderedFrameCount;
            c.resumeTime = -1f;
            c.waitFor = null;
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(c);
                    return;
                }
                if (c.done)
                {
                    return;
                }
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0)
                    {
                        Finish(c);
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                IEnumerator nested = current as IEnumerator;
                if (nested != null)
                {
                    c.stack.Push(nested);
                    continue;
                }
                // Only WaitForSeconds and a yielded Coroutine delay resumption here; any other
                // value, null included, resumes next frame, whereas Unity waits for an
                // AsyncOperation to finish and for the frame's end on WaitForEndOfFrame.
                WaitForSeconds wait = current as WaitForSeconds;
                if (wait != null)
                {
                    c.resumeTime = Time.time + wait.seconds;
                }
                else if (current is Coroutine)
                {
                    c.waitFor = (Coroutine)current;
                }
                return;
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void ProcessDestroys()
        {
            List<KeyValuePair<Object, float>> due = pendingDestroys.FindAll(p => p.Value <= Time.time);
            pendingDestroys.RemoveAll(p => p.Value <= Time.time);
            foreach (KeyValuePair<Object, float> p in due)
            {
                if (!p.Key.destroyed)
                {
                    DestroyNow(p.Key);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go != null)
            {
                DestroyGameObject(go);
                return;
            }
            Component c = obj as Component;
            if (c != null)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    Deactivate(mb);
                    if (mb.awoken)
                    {
                        Send(mb, "OnDestroy");
                    }
                    behaviours.Remove(mb);
                }
                c.gameObjectValue.components.Remove(c);
            }
            obj.destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }
            if (go.activeInHierarchy)
            {
                HierarchyActiveChanged(go, false);
            }
            List<MonoBehaviour> found = new List<MonoBehaviour>();
            CollectBehaviours(go.transform, found, false);
            foreach (MonoBehaviour mb in found)
            {
                StopAllCoroutines(mb);
                if (mb.awoken && !mb.destroyed)
                {
                    Send(mb, "OnDestroy");
                }
            }
            Transform parent = go.transform.parentValue;
            if (parent != null)
            {
                parent.children.Remove(go.transform);
            }
            MarkDestroyed(go.transform);
        }

        static void MarkDestroyed(Transform t)
        {
            GameObject go = t.gameObjectValue;
            foreach (Transform child in t.children)
            {
                MarkDestroyed(child);
            }
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    behaviours.Remove(mb);
                }
            }
            go.destroyed = true;
            objects.Remove(go);
        }
    }
}

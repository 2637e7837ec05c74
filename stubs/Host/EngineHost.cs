// Stand-in for the Unity engine's player loop (not a Unity API): objects, messages, scenes and the frame loop that hosts and tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static partial class EngineHost
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Component> components = new List<Component>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        private static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        private static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
        private static int deferDepth;
        private static int pendingScene = -1;
        private static AsyncOperation pendingOperation;
        private static bool sceneLoaded;
        private static bool quitSent;
        private static float fixedAccumulator;
        internal static Scene activeScene = new Scene("Untitled", -1);

        public static event Action Resetting;

        public static event Action OnUpdate;

        public static bool QuitRequested { get; set; }

        public static void Reset()
        {
            loggedExceptions.Clear();
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transformField.parentField == null)
                {
                    DestroyNow(go);
                }
            }
            if (Resetting != null)
            {
                Resetting();
            }
            objects.Clear();
            components.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            scenes.Clear();
            resources.Clear();
            deferDepth = 0;
            pendingScene = -1;
            pendingOperation = null;
            sceneLoaded = false;
            quitSent = false;
            QuitRequested = false;
            fixedAccumulator = 0f;
            activeScene = new Scene("Untitled", -1);
            Time.ResetClock();
            HostInput.Reset();
            PlayerPrefs.Forget();
            Screen.ResetState();
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            Application.ResetState();
            lock (HostOutput.Lines)
            {
                HostOutput.Lines.Clear();
            }
        }

        public static void RegisterScene(string name, Action build)
        {
            scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        public static void Build(Action build)
        {
            deferDepth++;
            try
            {
                build();
            }
            finally
            {
                deferDepth--;
            }
            if (deferDepth == 0)
            {
                foreach (GameObject go in SceneObjects())
                {
                    if (go.transformField.parentField == null)
                    {
                        Sync(go);
                    }
                }
            }
        }

        public static GameObject NewPrefab(string name)
        {
            GameObject go = new GameObject(name);
            go.prefabAsset = true;
            go.sceneField = default(Scene);
            return go;
        }

        public static void RegisterResource(string path, Object asset)
        {
            resources[path] = asset;
        }

        public static void Run(float seconds, float dt = 1f / 60f)
        {
            for (float t = 0f; t < seconds - dt * 0.001f && !QuitRequested; t += dt)
            {
                Frame(dt);
            }
        }

        public static void Frame(float dt = 1f / 60f)
        {
            Application.WaitForBrowser();
            if (!sceneLoaded && pendingScene < 0 && scenes.Count > 0)
            {
                pendingScene = 0;
            }
            if (pendingScene >= 0 && (pendingOperation == null || pendingOperation.allowSceneActivation))
            {
                LoadNow();
            }
            Time.Advance(dt);
            RunStarts();
            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                try
                {
                    CallAll("FixedUpdate");
                    Physics.Simulate(Time.fixedDeltaTime);
                }
                finally
                {
                    Time.inFixedStep = false;
                }
            }
            CallAll("Update");
            if (OnUpdate != null)
            {
                OnUpdate();
            }
            RunCoroutines(Coroutine.Wait.NextFrame);
            CallAll("LateUpdate");
            RunCoroutines(Coroutine.Wait.EndOfFrame);
            ProcessDestroyQueue();
            HostInput.EndFrame();
        }

        // ---- scenes

        internal static int SceneIndex(string name)
        {
            return scenes.FindIndex(s => s.Key == name);
        }

        internal static bool RequestLoad(int index, AsyncOperation operation)
        {
            if (index < 0 || index >= scenes.Count)
            {
                Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings");
                return false;
            }
            pendingScene = index;
            pendingOperation = operation;
            return true;
        }

        private static void LoadNow()
        {
            int index = pendingScene;
            AsyncOperation operation = pendingOperation;
            pendingScene = -1;
            pendingOperation = null;
            foreach (GameObject go in SceneObjects())
            {
                if (go.transformField.parentField == null)
                {
                    DestroyNow(go);
                }
            }
            activeScene = new Scene(scenes[index].Key, index);
            sceneLoaded = true;
            Time.levelLoadTime = Time.time;
            Build(scenes[index].Value);
            if (operation != null)
            {
                operation.Finish();
            }
        }

        // ---- objects

        internal static void Register(GameObject go)
        {
            go.sceneField = activeScene;
            objects.Add(go);
        }

        internal static List<GameObject> SceneObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in objects)
            {
                if (!go.destroyed && !go.IsAsset)
                {
                    list.Add(go);
                }
            }
            return list;
        }

        internal static List<Object> FindObjects(Type type, bool everything)
        {
            List<Object> list = new List<Object>();
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || (!everything && (go.IsAsset || !go.activeInHierarchy)))
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    list.Add(go);
                }
                foreach (Component c in go.components)
                {
                    if (!c.destroyed && type.IsInstanceOfType(c))
                    {
                        list.Add(c);
                    }
                }
            }
            if (everything)
            {
                foreach (Object asset in resources.Values)
                {
                    if (type.IsInstanceOfType(asset) && !list.Contains(asset))
                    {
                        list.Add(asset);
                    }
                }
            }
            return list;
        }

        internal static Object LoadResource(string path)
        {
            Object asset;
            return resources.TryGetValue(path, out asset) && asset ? asset : null;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == typeof(RectTransform) || type == typeof(Transform))
            {
                if (type == typeof(RectTransform) && !(go.transformField is RectTransform))
                {
                    ReplaceTransform(go);
                }
                return go.transformField;
            }
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                // Only the first type named by a RequireComponent is added here. Unity also adds
                // the second and third types that the attribute can name.
                Type needed = require.m_Type0;
                if (needed != null && !needed.IsAbstract && go.GetComponent(needed) == null)
                {
                    AddComponent(go, needed);
                }
            }
            Component c = NewComponent(go, type);
            Sync(go);
            return c;
        }

        private static Component NewComponent(GameObject go, Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObjectField = go;
            go.components.Add(c);
            components.Add(c);
            return c;
        }

        private static void ReplaceTransform(GameObject go)
        {
            Transform old = go.transformField;
            RectTransform rt = new RectTransform();
            rt.gameObjectField = go;
            rt.localPositionField = old.localPositionField;
            rt.localRotationField = old.localRotationField;
            rt.localScaleField = old.localScaleField;
            rt.parentField = old.parentField;
            if (old.parentField != null)
            {
                List<Transform> siblings = old.parentField.children;
                siblings[siblings.IndexOf(old)] = rt;
            }
            foreach (Transform child in old.children)
            {
                child.parentField = rt;
                rt.children.Add(child);
            }
            go.components[go.components.IndexOf(old)] = rt;
            go.transformField = rt;
            old.destroyed = true;
        }

        // Awake, OnEnable and OnDisable as activity, enabled flags and asset state say.
        internal static void Sync(GameObject go)
        {
            if (deferDepth > 0 || go.destroyed)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                SyncComponent(c);
            }
            foreach (Transform child in go.transformField.children.ToArray())
            {
                Sync(child.gameObjectField);
            }
        }

        private static void SyncComponent(Component c)
        {
            if (c.destroyed || deferDepth > 0)
            {
                return;
            }
            GameObject go = c.gameObjectField;
            if (!c.awoken && !go.IsAsset && go.activeInHierarchy)
            {
                c.awoken = true;
                Call(c, "Awake");
            }
            bool shouldEnable = c.awoken && !c.destroyed && !go.IsAsset && go.activeInHierarchy && c.EnabledForMessages;
            if (shouldEnable && !c.enableCalled)
            {
                c.enableCalled = true;
                Call(c, "OnEnable");
            }
            else if (!shouldEnable && c.enableCalled)
            {
                c.enableCalled = false;
                Call(c, "OnDisable");
                if (c.destroyed || !go.activeInHierarchy)
                {
                    StopCoroutines(c);
                }
            }
        }

        // ---- destroy

        internal static void ScheduleDestroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !obj.destroyed)
            {
                destroyQueue.Add(obj);
            }
        }

        private static void ProcessDestroyQueue()
        {
            Object[] due = destroyQueue.ToArray();
            destroyQueue.Clear();
            foreach (Object obj in due)
            {
                DestroyNow(obj);
            }
            components.RemoveAll(c => c.destroyed);
            objects.RemoveAll(go => go.destroyed);
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            Component component = obj as Component;
            if (component is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            if (go != null)
            {
                List<Component> all = new List<Component>();
                List<GameObject> tree = new List<GameObject>();
                CollectTree(go, tree, all);
                foreach (Component c in all)
                {
                    if (c.enableCalled)
                    {
                        c.enableCalled = false;
                        Call(c, "OnDisable");
                    }
                }
                foreach (Component c in all)
                {
                    if (c.awoken)
                    {
                        Call(c, "OnDestroy");
                    }
                    c.destroyed = true;
                    StopCoroutines(c);
                }
                foreach (GameObject g in tree)
                {
                    g.destroyed = true;
                }
                if (go.transformField.parentField != null)
                {
                    go.transformField.parentField.children.Remove(go.transformField);
                }
            }
            else if (component != null)
            {
                if (component.enableCalled)
                {
                    component.enableCalled = false;
                    Call(component, "OnDisable");
                }
                if (component.awoken)
                {
                    Call(component, "OnDestroy");
                }
                component.destroyed = true;
                StopCoroutines(component);
                component.gameObjectField.components.Remove(component);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void CollectTree(GameObject go, List<GameObject> tree, List<Component> all)
        {
            tree.Add(go);
            all.AddRange(go.components);
            foreach (Transform child in go.transformField.children.ToArray())
            {
                CollectTree(child.gameObjectField, tree, all);
            }
        }

        // ---- messages

        // A message method by name, private ones and base classes' too: parameterless, or with one
        // parameter when a value is sent (SendMessage).
        private static MethodInfo FindMethod(Type type, string name, bool withValue)
        {
            (Type, string, bool) key = (type, name, withValue);
            MethodInfo found;
            if (methods.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    int count = m.GetParameters().Length;
                    if (m.Name == name && !m.IsAbstract && (count == 0 || (withValue && count == 1)) && (found == null || count == 0))
                    {
                        found = m;
                    }
                }
            }
            methods[key] = found;
            return found;
        }

        private static bool HasMessage(Component c, string name)
        {
            return FindMethod(c.GetType(), name, false) != null;
        }

        // Calls the message by name on the component (private ones too); an exception is logged as Unity does.
        private static object Call(Component c, string name)
        {
            return Invoke(c, FindMethod(c.GetType(), name, false), null);
        }

        private static object Invoke(Component c, MethodInfo m, object value)
        {
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(c, m.GetParameters().Length == 0 ? null : new object[] { value });
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
            catch (ArgumentException e)
            {
                LogException(e);
            }
            return null;
        }

        /// <summary>Each distinct exception is printed once, as the console's Collapse shows it.</summary>
        private static void LogException(Exception e)
        {
            // Unity logs every occurrence of an exception, and only the console's Collapse view
            // merges repeats. Here an exception whose text was already printed is dropped until
            // Reset clears the set.
            if (loggedExceptions.Add(e.ToString()))
            {
                HostOutput.Log("Exception: " + e);
            }
        }

        private static readonly HashSet<string> loggedExceptions = new HashSet<string>();

        internal static bool SendMessage(GameObject go, string name, object value)
        {
            bool received = false;
            if (go.destroyed || !go.activeInHierarchy)
            {
                return false;
            }
            foreach (Component c in go.components.ToArray())
            {
                MethodInfo m = c.destroyed ? null : FindMethod(c.GetType(), name, true);
                if (m != null)
                {
                    received = true;
                    Invoke(c, m, value);
                }
            }
            return received;
        }

        private static void CallAll(string name)
        {
            foreach (Component c in components.ToArray())
            {
                if (c.started && c.enableCalled && !c.destroyed && HasMessage(c, name))
                {
                    Call(c, name);
                }
            }
        }

        private static void RunStarts()
        {
            foreach (Component c in components.ToArray())
            {
                if (c.enableCalled && !c.started && !c.destroyed)
                {
                    c.started = true;
                    IEnumerator routine = Call(c, "Start") as IEnumerator;
                    if (routine != null && c is MonoBehaviour)
                    {
                        StartCoroutine((MonoBehaviour)c, routine);
                    }
                }
            }
        }

        // Sends OnApplicationQuit once (Application.Quit).
        internal static void SendQuit()
        {
            if (quitSent)
            {
                return;
            }
            quitSent = true;
            foreach (Component c in components.ToArray())
            {
                if (c.enableCalled && !c.destroyed && HasMessage(c, "OnApplicationQuit"))
                {
                    Call(c, "OnApplicationQuit");
                }
            }
        }

        // ---- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (!owner.gameObjectField.activeInHierarchy || owner.destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        private static void StopCoroutines(Component owner)
        {
            foreach (Coroutine co in coroutines)
            {
                if (co.owner == owner)
                {
                    co.stopped = true;
                }
            }
        }

        private static void Step(Coroutine co)
        {
            while (!co.stopped)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e);
                    co.stopped = true;
                    return;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        co.stopped = true;
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                co.yieldFrame = Time.frameCount;
                co.waitOn = y;
                if (y is IEnumerator)
                {
                    co.stack.Push((IEnumerator)y);
                    continue;
                }
                if (y is WaitForSeconds)
                {
                    co.wait = Coroutine.Wait.Seconds;
                    co.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
                }
                else if (y is WaitForEndOfFrame)
                {
                    co.wait = Coroutine.Wait.EndOfFrame;
                }
                else if (y is Coroutine)
                {
                    co.wait = Coroutine.Wait.Other;
                }
                else if (y is AsyncOperation)
                {
                    co.wait = Coroutine.Wait.Operation;
                }
                else
                {
                    co.wait = Coroutine.Wait.NextFrame;
                }
                return;
            }
        }

        private static bool Ready(Coroutine co, Coroutine.Wait phase)
        {
            switch (co.wait)
            {
                case Coroutine.Wait.EndOfFrame:
                    return phase == Coroutine.Wait.EndOfFrame;
                case Coroutine.Wait.Seconds:
                    return phase == Coroutine.Wait.NextFrame && Time.frameCount > co.yieldFrame && Time.time >= co.resumeAt;
                case Coroutine.Wait.Other:
                    return phase == Coroutine.Wait.NextFrame && ((Coroutine)co.waitOn).stopped;
                case Coroutine.Wait.Operation:
                    return phase == Coroutine.Wait.NextFrame && ((AsyncOperation)co.waitOn).isDone;
                default:
                    return phase == Coroutine.Wait.NextFrame && Time.frameCount > co.yieldFrame;
            }
        }

        private static void RunCoroutines(Coroutine.Wait phase)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.stopped)
                {
                    continue;
                }
                if (co.owner.destroyed || !co.owner.gameObjectField.activeInHierarchy)
                {
                    co.stopped = true;
                }
                else if (Ready(co, phase))
                {
                    Step(co);
                }
            }
            coroutines.RemoveAll(co => co.stopped);
        }
    }
}

// Stand-in for UnityEngine.GameObject (Unity engine): components, activity, tags, layers, messages and lookups.
using System;
using System.Collections.Generic;
using StandIn;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public enum PrimitiveType
    {
        /// <summary>
        /// Only Cube here; Unity also has Sphere, Capsule, Cylinder, Plane and Quad.
        /// </summary>
        Cube
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformField;
        internal bool activeField = true;
        internal bool prefabAsset;
        internal Scene sceneField;
        private string tagField = "Untagged";

        public GameObject(string name) : this(name, new Type[0])
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            transformField = rect ? new RectTransform() : new Transform();
            transformField.gameObjectField = this;
            this.components.Add(transformField);
            EngineHost.Register(this);
            foreach (Type type in components)
            {
                if (!typeof(Transform).IsAssignableFrom(type))
                {
                    AddComponent(type);
                }
            }
        }

        public Transform transform { get { return transformField; } }

        public bool activeSelf { get { return activeField; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transformField; t != null; t = t.parentField)
                {
                    if (!t.gameObjectField.activeField)
                    {
                        return false;
                    }
                }
                return !destroyed;
            }
        }

        public string tag
        {
            get { return tagField; }
            // Any string is accepted here; Unity throws when the tag is not defined in the tag
            // manager.
            set { tagField = value; }
        }

        public int layer { get; set; }

        public Scene scene { get { return transformField.root.gameObjectField.sceneField; } }

        internal bool IsAsset { get { return transformField.root.gameObjectField.prefabAsset; } }

        public void SetActive(bool value)
        {
            if (activeField == value)
            {
                return;
            }
            activeField = value;
            EngineHost.Sync(this);
        }

        public bool CompareTag(string tag)
        {
            // Plain string comparison here; Unity reports an error for a tag that is not defined.
            return tagField == tag;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            return EngineHost.AddComponent(this, componentType);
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
            List<T> list = new List<T>();
            Collect(typeof(T), list, false, true);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        private Component GetComponentInChildren(Type type, bool includeInactive)
        {
            List<Component> list = new List<Component>();
            Collect(type, list, true, includeInactive);
            return list.Count > 0 ? list[0] : null;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Collect(typeof(T), list, true, includeInactive);
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            return (T)(object)GetComponentInParent(typeof(T));
        }

        /// <summary>
        /// Inactive parents are searched too in this stub; Unity's GetComponentInParent without
        /// arguments looks only at active objects.
        /// </summary>
        private Component GetComponentInParent(Type type)
        {
            for (Transform t = transformField; t != null; t = t.parentField)
            {
                Component c = t.gameObjectField.GetComponent(type);
                if (c != null)
                {
                    return c;
                }
            }
            return null;
        }

        internal void Collect<T>(Type type, List<T> list, bool children, bool includeInactive)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    list.Add((T)(object)c);
                }
            }
            if (!children)
            {
                return;
            }
            foreach (Transform child in transformField.children)
            {
                if (includeInactive || child.gameObjectField.activeInHierarchy)
                {
                    child.gameObjectField.Collect(type, list, true, includeInactive);
                }
            }
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!EngineHost.SendMessage(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public static GameObject Find(string name)
        {
            if (name.IndexOf('/') < 0)
            {
                foreach (GameObject go in EngineHost.SceneObjects())
                {
                    if (go.name == name && go.activeInHierarchy)
                    {
                        return go;
                    }
                }
                return null;
            }
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            string rest = slash < 0 ? "" : path.Substring(slash + 1);
            foreach (GameObject go in EngineHost.SceneObjects())
            {
                if (go.transformField.parentField == null && go.name == first)
                {
                    Transform found = rest.Length == 0 ? go.transformField : go.transformField.Find(rest);
                    if (found != null && found.gameObjectField.activeInHierarchy)
                    {
                        return found.gameObjectField;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives an empty array here, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in EngineHost.SceneObjects())
            {
                if (go.tagField == tag && go.activeInHierarchy)
                {
                    list.Add(go);
                }
            }
            return list.ToArray();
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        // A cube with a mesh filter, a mesh renderer and a box collider, as Unity makes it.
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            return new GameObject(type.ToString(), typeof(MeshFilter), typeof(MeshRenderer), typeof(BoxCollider));
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }
    }
}

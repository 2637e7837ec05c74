// Stand-in for UnityEngine's Component, Behaviour and MonoBehaviour (Unity engine): a stand-in run by StandIn.EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectField;
        internal bool awoken;
        internal bool started;
        internal bool enableCalled;

        public GameObject gameObject { get { return gameObjectField; } }

        // A destroyed component's transform throws, as in Unity.
        public Transform transform { get { if (destroyed) throw new MissingReferenceException(); return gameObjectField.transformField; } }

        public string tag
        {
            get { return gameObjectField.tag; }
            set { gameObjectField.tag = value; }
        }

        internal virtual bool EnabledForMessages { get { return true; } }

        public bool CompareTag(string tag)
        {
            return gameObjectField.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return gameObjectField.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return gameObjectField.GetComponents<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return gameObjectField.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return gameObjectField.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return gameObjectField.GetComponentInParent<T>();
        }

    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value)
                {
                    return;
                }
                enabledField = value;
                if (gameObjectField != null)
                {
                    EngineHost.Sync(gameObjectField);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return enabledField && gameObjectField != null && gameObjectField.activeInHierarchy; }
        }

        internal override bool EnabledForMessages { get { return enabledField; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return EngineHost.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            routine.stopped = true;
        }

    }

    /// <summary>
    /// Derives straight from Exception and carries no message here; Unity's derives from
    /// SystemException.
    /// </summary>
    public class MissingReferenceException : Exception
    {
    }
}

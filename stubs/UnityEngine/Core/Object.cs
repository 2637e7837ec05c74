// Stand-in for UnityEngine.Object (Unity engine): names, destroy, instantiate, find; a destroyed object equals null.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public class Object
    {
        private string objectName = "";
        internal bool destroyed;

        public string name
        {
            get
            {
                Component c = this as Component;
                return c != null && c.gameObjectField != null ? c.gameObjectField.name : objectName;
            }
            set
            {
                Component c = this as Component;
                if (c != null && c.gameObjectField != null)
                {
                    c.gameObjectField.name = value;
                }
                else
                {
                    objectName = value ?? "";
                }
            }
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
            {
                return false;
            }
            return this == (Object)other;
        }

        /// <summary>
        /// Hashes by reference here; Unity returns the instance id.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        internal Object ShallowCopy()
        {
            return (Object)MemberwiseClone();
        }

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            EngineHost.ScheduleDestroy(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            EngineHost.DestroyNow(obj);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)EngineHost.Clone(original, null, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)EngineHost.Clone(original, parent, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)EngineHost.Clone(original, null, position, rotation);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Object found in EngineHost.FindObjects(typeof(T), false))
            {
                return (T)found;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object found in EngineHost.FindObjects(typeof(T), false))
            {
                list.Add((T)found);
            }
            return list.ToArray();
        }

    }
}

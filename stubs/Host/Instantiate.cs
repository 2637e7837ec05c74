// Stand-in for Unity's Object.Instantiate cloning (Unity engine): a GameObject tree with its components' serialized fields, in-tree references pointing at the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static partial class EngineHost
    {
        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null) || original.destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject;
            if (source == null && original is Component)
            {
                source = ((Component)original).gameObjectField;
            }
            if (source == null)
            {
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root;
            deferDepth++;
            try
            {
                root = CloneTree(source, null, map);
                foreach (KeyValuePair<object, object> pair in map)
                {
                    if (pair.Key is Component)
                    {
                        CopyFields(pair.Key, pair.Value, map, 0);
                    }
                }
                root.name = source.name + "(Clone)";
                Transform rt = root.transformField;
                if (position.HasValue)
                {
                    rt.SetParent(parent, false);
                    rt.position = position.Value;
                    rt.rotation = rotation.Value;
                }
                else if (parent != null)
                {
                    rt.SetParent(parent, false);
                }
                else
                {
                    rt.localPositionField = source.transformField.position;
                    rt.localRotationField = source.transformField.rotation;
                }
            }
            finally
            {
                deferDepth--;
            }
            if (deferDepth == 0)
            {
                Sync(root);
            }
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            Transform st = source.transformField;
            GameObject go = st is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
            go.activeField = source.activeField;
            go.tag = source.tag;
            go.layer = source.layer;
            Transform t = go.transformField;
            t.localPositionField = st.localPositionField;
            t.localRotationField = st.localRotationField;
            t.localScaleField = st.localScaleField;
            if (parent != null)
            {
                t.parentField = parent;
                parent.children.Add(t);
                go.sceneField = parent.gameObjectField.sceneField;
            }
            map[source] = go;
            map[st] = t;
            foreach (Component c in source.components)
            {
                if (c != st && !c.destroyed)
                {
                    Component copy = NewComponent(go, c.GetType());
                    if (c is Behaviour)
                    {
                        ((Behaviour)copy).enabledField = ((Behaviour)c).enabledField;
                    }
                    map[c] = copy;
                }
            }
            foreach (Transform child in st.children)
            {
                CloneTree(child.gameObjectField, t, map);
            }
            return go;
        }

        private static bool IsStandInType(Type t)
        {
            return t.Assembly == typeof(EngineHost).Assembly;
        }

        private static bool IsEngineBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(object);
        }

        private static void CopyFields(object source, object target, Dictionary<object, object> map, int depth)
        {
            for (Type t = source.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
            {
                bool standIn = IsStandInType(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        continue;
                    }
                    if (!standIn && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || typeof(Delegate).IsAssignableFrom(f.FieldType)))
                    {
                        continue;
                    }
                    object copy;
                    if (CloneValue(f.GetValue(source), map, depth, out copy))
                    {
                        f.SetValue(target, copy);
                    }
                }
            }
        }

        // False leaves the clone's own (field initializer) value, as Unity does for what it does not serialize.
        private static bool CloneValue(object value, Dictionary<object, object> map, int depth, out object copy)
        {
            copy = value;
            // Null is kept as null in every field, while Unity's serializer gives a field of a
            // [Serializable] class type a new empty instance in the clone.
            if (value == null || value is string)
            {
                return true;
            }
            object mapped;
            if (value is Object)
            {
                if (map.TryGetValue(value, out mapped))
                {
                    copy = mapped;
                }
                return true;
            }
            Type type = value.GetType();
            // A struct is copied whole, not field by field, so a UnityEngine.Object reference
            // inside it still points at the original, where Unity would point it at the clone; a
            // struct type that Unity does not serialize is copied too.
            if (type.IsValueType)
            {
                return true;
            }
            Delegate d = value as Delegate;
            if (d != null)
            {
                if (d.Target != null && map.TryGetValue(d.Target, out mapped))
                {
                    copy = Delegate.CreateDelegate(d.GetType(), mapped, d.Method);
                }
                return true;
            }
            if (depth > 10)
            {
                return false;
            }
            if (type.IsArray)
            {
                Array source = (Array)value;
                Array array = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    object item;
                    if (CloneValue(source.GetValue(i), map, depth + 1, out item))
                    {
                        array.SetValue(item, i);
                    }
                }
                copy = array;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object element in (IList)value)
                {
                    object item;
                    list.Add(CloneValue(element, map, depth + 1, out item) ? item : null);
                }
                copy = list;
                return true;
            }
            bool serializable = type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly;
            if (serializable || (IsStandInType(type) && type.Namespace != null && type.Namespace.StartsWith("UnityEngine")))
            {
                object clone = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true)
                    : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, clone, map, depth + 1);
                copy = clone;
                return true;
            }
            return false;
        }
    }
}

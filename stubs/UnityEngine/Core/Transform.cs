// Stand-in for UnityEngine's Transform and RectTransform (Unity engine): plain hierarchy and maths.
using System;
using System.Collections;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPositionField = Vector3.zero;
        internal Quaternion localRotationField = Quaternion.identity;
        internal Vector3 localScaleField = Vector3.one;

        public Transform parent
        {
            get { return parentField; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentField != null)
                {
                    t = t.parentField;
                }
                return t;
            }
        }

        public int childCount { get { return children.Count; } }

        public Vector3 localPosition
        {
            get { return localPositionField; }
            set { localPositionField = value; }
        }

        public Quaternion localRotation
        {
            get { return localRotationField; }
            set { localRotationField = value; }
        }

        public Vector3 localScale
        {
            get { return localScaleField; }
            set { localScaleField = value; }
        }

        public Vector3 position
        {
            get { return parentField == null ? localPositionField : parentField.TransformPoint(localPositionField); }
            set { localPositionField = parentField == null ? value : parentField.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentField == null ? localRotationField : parentField.rotation * localRotationField; }
            set { localRotationField = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return parentField == null ? localScaleField : Vector3.Scale(parentField.lossyScale, localScaleField); }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        /// <summary>
        /// Never assigned in this stub, so it always reads as Matrix4x4's default value, unlike
        /// Unity, which gives the transform's real local-to-world matrix.
        /// </summary>
        public Matrix4x4 localToWorldMatrix { get; }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 v = localPositionField + localRotationField * Vector3.Scale(localScaleField, point);
            return parentField == null ? v : parentField.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 v = parentField == null ? point : parentField.InverseTransformPoint(point);
            v = Quaternion.Inverse(localRotationField) * (v - localPositionField);
            return Divide(v, localScaleField);
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        private static Vector3 Divide(Vector3 v, Vector3 s)
        {
            return new Vector3(s.x == 0f ? 0f : v.x / s.x, s.y == 0f ? 0f : v.y / s.y, s.z == 0f ? 0f : v.z / s.z);
        }

        public void Translate(Vector3 translation)
        {
            position += rotation * translation;
        }

        public void Rotate(Vector3 eulers)
        {
            localRotationField = localRotationField * Quaternion.Euler(eulers);
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentField)
            {
                return;
            }
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            gameObjectField.sceneField = gameObjectField.scene;
            if (parentField != null)
            {
                parentField.children.Remove(this);
            }
            parentField = p;
            if (p != null)
            {
                p.children.Add(this);
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                localScaleField = p == null ? scale : Divide(scale, p.lossyScale);
            }
            EngineHost.Sync(gameObjectField);
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in t.children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                t = next;
            }
            return t;
        }

        public int GetSiblingIndex()
        {
            // A root object always gives 0 here, and SetSiblingIndex does nothing for it, whereas
            // Unity orders root objects within their scene.
            return parentField == null ? 0 : parentField.children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            if (parentField == null)
            {
                return;
            }
            List<Transform> list = parentField.children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }

    public sealed class RectTransform : Transform
    {
        public enum Edge
        {
            Left,
            Right,
            Top,
            Bottom
        }

        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100f, 100f);

        /// <summary>
        /// Read and written as localPosition's x and y, unlike Unity, which measures it from the
        /// anchor reference point; the two agree only when that point sits at the parent's pivot.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPositionField.x, localPositionField.y); }
            set { localPositionField = new Vector3(value.x, value.y, localPositionField.z); }
        }

        public Rect rect
        {
            get
            {
                Vector2 size = sizeDelta;
                RectTransform p = parentField as RectTransform;
                if (p != null)
                {
                    Rect pr = p.rect;
                    size = new Vector2(size.x + pr.width * (anchorMax.x - anchorMin.x), size.y + pr.height * (anchorMax.y - anchorMin.y));
                }
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        // Anchors to the parent's edge, inset from it, with the given size along that axis.
        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            bool horizontal = edge == Edge.Left || edge == Edge.Right;
            bool far = edge == Edge.Right || edge == Edge.Top;
            int axis = horizontal ? 0 : 1;
            float anchor = far ? 1f : 0f;
            float p = axis == 0 ? pivot.x : pivot.y;
            float offset = far ? -inset - size * (1f - p) : inset + size * p;
            Vector2 position = anchoredPosition;
            if (horizontal)
            {
                anchorMin = new Vector2(anchor, anchorMin.y);
                anchorMax = new Vector2(anchor, anchorMax.y);
                sizeDelta = new Vector2(size, sizeDelta.y);
                anchoredPosition = new Vector2(offset, position.y);
            }
            else
            {
                anchorMin = new Vector2(anchorMin.x, anchor);
                anchorMax = new Vector2(anchorMax.x, anchor);
                sizeDelta = new Vector2(sizeDelta.x, size);
                anchoredPosition = new Vector2(position.x, offset);
            }
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.x, r.y, 0f));
            fourCornersArray[1] = TransformPoint(new Vector3(r.x, r.y + r.height, 0f));
            fourCornersArray[2] = TransformPoint(new Vector3(r.x + r.width, r.y + r.height, 0f));
            fourCornersArray[3] = TransformPoint(new Vector3(r.x + r.width, r.y, 0f));
        }
    }
}

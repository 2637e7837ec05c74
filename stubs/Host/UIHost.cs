// Stand-in host part of Unity's UI event system (not a Unity name): clicks, pointer exit and typing sent
// to the UI components of an object, a text view of an object's components, and the UI's screen lines.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace StandIn
{
    public static class UIHost
    {
        // Pointer down, up and click, as the event system sends them for a press and release on go:
        // each goes to the handlers on the first object from go up to its root that has one (Button,
        // Toggle and EventTrigger are such handlers).
        public static void Click(GameObject go, int button = 0)
        {
            if (!Usable(go))
            {
                return;
            }
            PointerEventData data = Pointer(go, button);
            bool down = Send<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            bool up = Send<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            if (!Send<IPointerClickHandler>(go, h => h.OnPointerClick(data)) && !down && !up)
            {
                HostOutput.Log("UIHost: " + Path(go) + " takes no click");
            }
        }

        // A drag on go from one screen point to another (pointer down, begin drag, drag, end drag,
        // pointer up), as the event system sends it.
        public static void Drag(GameObject go, Vector2 from, Vector2 to)
        {
            if (!Usable(go))
            {
                return;
            }
            PointerEventData data = Pointer(go, 0);
            data.position = from;
            Send<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            Send<IBeginDragHandler>(go, h => h.OnBeginDrag(data));
            data.position = to;
            Send<IDragHandler>(go, h => h.OnDrag(data));
            Send<IEndDragHandler>(go, h => h.OnEndDrag(data));
            Send<IPointerUpHandler>(go, h => h.OnPointerUp(data));
        }

        // The mouse wheel turned by delta over go (at the mouse position).
        public static void Scroll(GameObject go, float delta)
        {
            if (!Usable(go))
            {
                return;
            }
            PointerEventData data = Pointer(go, 0);
            data.scrollDelta = new Vector2(0f, delta);
            if (!Send<IScrollHandler>(go, h => h.OnScroll(data)))
            {
                HostOutput.Log("UIHost: " + Path(go) + " takes no scroll");
            }
        }

        // The pointer leaves go.
        public static void Exit(GameObject go)
        {
            if (!Usable(go))
            {
                return;
            }
            PointerEventData data = Pointer(go, 0);
            foreach (IPointerExitHandler h in Handlers<IPointerExitHandler>(go))
            {
                h.OnPointerExit(data);
            }
        }

        // Types text into go's input field and presses Enter (held while the end-edit and submit
        // listeners run); on a dropdown it picks the option with that text (or that index), on a
        // slider it sets the value.
        public static void Type(GameObject go, string text)
        {
            if (!Usable(go))
            {
                return;
            }
            InputField field = go.GetComponent<InputField>();
            TMP_Dropdown dropdown = go.GetComponent<TMP_Dropdown>();
            Slider slider = go.GetComponent<Slider>();
            if (field != null)
            {
                field.text = text;
                bool held = Input.GetKey(KeyCode.Return);
                HostInput.SetKey(KeyCode.Return, true);
                try
                {
                    field.onEndEdit.Invoke(field.text);
                    field.onSubmit.Invoke(field.text);
                }
                finally
                {
                    HostInput.SetKey(KeyCode.Return, held);
                }
            }
            else if (dropdown != null)
            {
                int index = dropdown.options.FindIndex(o => o.text == text);
                if (index < 0 && !int.TryParse(text, out index))
                {
                    HostOutput.Log("UIHost: " + Path(go) + " has no option " + text);
                    return;
                }
                dropdown.value = index;
            }
            else if (slider != null)
            {
                slider.value = float.Parse(text, CultureInfo.InvariantCulture);
            }
            else
            {
                HostOutput.Log("UIHost: " + Path(go) + " takes no text");
            }
        }

        // The object's path and active state, then one line per component: its type and its public
        // values of simple types (numbers, text, bools, enums, Unity value types, object names).
        public static string Describe(GameObject go)
        {
            if (go == null)
            {
                return "(none)";
            }
            StringBuilder sb = new StringBuilder();
            sb.Append(Path(go)).Append(go.activeInHierarchy ? " (active)" : " (inactive)");
            foreach (Component c in go.GetComponents<Component>())
            {
                if (c == null)
                {
                    continue;
                }
                sb.Append('\n').Append("  ").Append(c.GetType().Name).Append(':');
                foreach (MemberInfo m in c.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance))
                {
                    string shown = Value(c, m);
                    if (shown != null)
                    {
                        sb.Append(' ').Append(m.Name).Append('=').Append(shown).Append(';');
                    }
                }
                TMP_Dropdown dropdown = c as TMP_Dropdown;
                if (dropdown != null)
                {
                    sb.Append(" options=[").Append(string.Join(", ", dropdown.options.ConvertAll(o => o.text))).Append("];");
                }
                Animator animator = c as Animator;
                if (animator != null)
                {
                    foreach (KeyValuePair<string, float> f in animator.Floats)
                    {
                        sb.Append(' ').Append(f.Key).Append('=').Append(f.Value.ToString("0.##", CultureInfo.InvariantCulture)).Append(';');
                    }
                }
            }
            return sb.ToString();
        }

        // Names from the root down, joined by "/".
        internal static string Path(GameObject go)
        {
            string path = go.name;
            for (Transform t = go.transform.parent; t != null; t = t.parent)
            {
                path = t.gameObject.name + "/" + path;
            }
            return path;
        }

        // A shown text went from old to now: one screen line when it changed and its object is active.
        internal static void Shown(Component c, string old, string now)
        {
            if ((old ?? "") == (now ?? "") || c.gameObject == null || !c.gameObject.activeInHierarchy)
            {
                return;
            }
            HostOutput.Screen(Path(c.gameObject) + ": " + OneLine(now ?? ""));
        }

        private static bool Usable(GameObject go)
        {
            if (go != null && go.activeInHierarchy)
            {
                return true;
            }
            HostOutput.Log("UIHost: " + (go == null ? "no object" : Path(go) + " is not active"));
            return false;
        }

        private static PointerEventData Pointer(GameObject go, int button)
        {
            PointerEventData data = new PointerEventData(EventSystem.current);
            data.button = (PointerEventData.InputButton)button;
            data.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            data.selectedObject = go;
            data.pointerPress = go;
            data.clickCount = 1;
            return data;
        }

        private static List<T> Handlers<T>(GameObject go) where T : class
        {
            List<T> found = new List<T>();
            foreach (Component c in go.GetComponents<Component>())
            {
                Behaviour b = c as Behaviour;
                if (c is T h && (b == null || b.enabled))
                {
                    found.Add(h);
                }
            }
            return found;
        }

        private static bool Send<T>(GameObject go, Action<T> call) where T : class
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                List<T> found = Handlers<T>(t.gameObject);
                if (found.Count > 0)
                {
                    foreach (T h in found)
                    {
                        call(h);
                    }
                    return true;
                }
            }
            return false;
        }

        private static readonly HashSet<Type> BaseTypes = new HashSet<Type>
        {
            typeof(UnityEngine.Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour)
        };

        private static readonly string[] TransformShown =
        {
            "position", "localPosition", "eulerAngles", "localScale", "anchoredPosition", "sizeDelta"
        };

        // A member's value as text, or null when it is not shown.
        private static string Value(Component c, MemberInfo m)
        {
            if ((BaseTypes.Contains(m.DeclaringType) && m.Name != "enabled")
                || (c is Transform && Array.IndexOf(TransformShown, m.Name) < 0))
            {
                return null;
            }
            try
            {
                object v;
                Type type;
                if (m is FieldInfo f)
                {
                    type = f.FieldType;
                    if (!Simple(type))
                    {
                        return null;
                    }
                    v = f.GetValue(c);
                }
                else if (m is PropertyInfo p && p.CanRead && p.GetIndexParameters().Length == 0
                    && p.GetMethod.IsPublic && Simple(p.PropertyType))
                {
                    v = p.GetValue(c);
                    type = p.PropertyType;
                }
                else
                {
                    return null;
                }
                if (v is UnityEngine.Object o)
                {
                    return o == null || o == c.gameObject || o == c.transform ? null : o.name;
                }
                if (v == null)
                {
                    return type == typeof(string) ? "" : null;
                }
                if (v is IFormattable form && !(v is Enum) && type.Namespace != "UnityEngine")
                {
                    return form.ToString(null, CultureInfo.InvariantCulture);
                }
                string text = v.ToString();
                return text == type.FullName ? null : OneLine(text);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static bool Simple(Type t)
        {
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)
                || (t.IsValueType && t.Namespace == "UnityEngine")
                || typeof(UnityEngine.Object).IsAssignableFrom(t);
        }

        private static string OneLine(string text)
        {
            return text.Replace("\r\n", "\n").Replace("\n", " | ");
        }
    }
}

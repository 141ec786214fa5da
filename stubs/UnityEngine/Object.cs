// Stand-in for the Unity engine's object model: Object, Component, Behaviour, MonoBehaviour,
// GameObject and Transform. Written from this game's calls; no renderer, no physics. The frames
// that run Start, Update, invokes and coroutines are driven by Application.RunFrame.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        internal virtual bool IsGone { get { return destroyed; } }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.IsGone;
            bool bNull = (object)b == null || b.IsGone;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        /// <summary>The object goes, with its children, at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            GameObject go = obj as GameObject;
            // A component given here takes its whole object with it, unlike Unity, which destroys
            // only that component.
            if ((object)go == null) go = ((Component)obj).gameObject;
            Application.doomed.Add(go);
        }

        public static T FindObjectOfType<T>() where T : Component
        {
            foreach (GameObject go in Application.objects.ToArray())
            {
                T c = go.activeInHierarchy ? go.GetComponent<T>() : null;
                if (c != null) return c;
            }
            return null;
        }

        /// <summary>
        /// Copies the whole tree with its components, and points every copied field that led into
        /// the original tree at its copy.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            GameObject source = original as GameObject;
            if ((object)source == null) source = ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            CopyTree(source, null, map);
            foreach (Object o in map.Values)
            {
                if (o is Component && !(o is Transform)) Relink(o, map);
            }
            return map[original];
        }

        static void CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            // The copy keeps the source's name, unlike Unity, which adds "(Clone)" to the name of
            // the copied root.
            GameObject copy = new GameObject(source.name);
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.parent = parent;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                // Copies every field, private ones included, unlike Unity, whose copy carries over
                // only serialized fields.
                Component cc = (Component)c.MemberwiseClone();
                cc.Renew();
                copy.Attach(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.gameObject, copy.transform, map);
            }
        }

        static void Relink(Object o, Dictionary<Object, Object> map)
        {
            for (System.Type t = o.GetType(); t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Only fields that hold an Object directly are repointed; a list of them keeps
                    // pointing into the original tree, unlike Unity, which also remaps references
                    // inside serialized lists.
                    Object value = f.GetValue(o) as Object;
                    Object copy;
                    if ((object)value != null && map.TryGetValue(value, out copy)) f.SetValue(o, copy);
                }
            }
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        internal override bool IsGone { get { return gameObject.destroyed; } }

        public Transform transform { get { return gameObject.transform; } }

        public string name { get { return gameObject.name; } }

        /// <summary>The old API: reads and sets whether its object is active.</summary>
        public bool active
        {
            get { return gameObject.activeSelf; }
            set { gameObject.SetActive(value); }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return gameObject.GetComponentsInChildren<T>();
        }

        // A copy made by Instantiate starts afresh.
        internal virtual void Renew() { }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                bool was = m_Enabled;
                m_Enabled = value;
                if (value && !was) OnEnabled();
            }
        }

        internal virtual void OnEnabled() { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal List<KeyValuePair<IEnumerator, int>> coroutines = new List<KeyValuePair<IEnumerator, int>>();
        internal List<Invocation> invokes = new List<Invocation>();

        internal override void Renew()
        {
            started = false;
            coroutines = new List<KeyValuePair<IEnumerator, int>>();
            invokes = new List<Invocation>();
        }

        /// <summary>Calls the method after time seconds, then every repeatRate seconds.</summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            invokes.Add(new Invocation { method = methodName, next = Time.time + time, rate = repeatRate });
        }

        /// <summary>Runs at once to the first yield, then resumes once a frame.</summary>
        public void StartCoroutine(string methodName)
        {
            IEnumerator routine = (IEnumerator)Application.Call(this, methodName, null);
            if (routine != null && routine.MoveNext())
            {
                coroutines.Add(new KeyValuePair<IEnumerator, int>(routine, Application.frame));
            }
        }
    }

    public sealed class GameObject : Object
    {
        public string name;
        internal readonly List<Component> components = new List<Component>();
        bool m_Active = true;

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            Application.objects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public bool activeSelf { get { return m_Active; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    if (!t.gameObject.m_Active) return false;
                }
                return !destroyed;
            }
        }

        public void SetActive(bool value)
        {
            m_Active = value;
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            Attach(c);
            return c;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component c in components)
            {
                if (c is T) return (T)c;
            }
            return null;
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>This object's and its children's components of type T, from active objects only.</summary>
        public T[] GetComponentsInChildren<T>() where T : Component
        {
            List<T> found = new List<T>();
            Collect(found);
            return found.ToArray();
        }

        void Collect<T>(List<T> found) where T : Component
        {
            if (!activeInHierarchy) return;
            foreach (Component c in components)
            {
                if (c is T) found.Add((T)c);
            }
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.Collect(found);
            }
        }

        /// <summary>
        /// Calls the method on each behaviour of this object, with the value when it takes one
        /// parameter, without when it takes none.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour) Application.Call(c, methodName, value);
            }
        }

        /// <summary>The first active object of that name.</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Application.objects.ToArray())
            {
                if (go.name == name && go.activeInHierarchy) return go;
            }
            return null;
        }
    }

    public class Transform : Component
    {
        Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return m_Parent; }
            set
            {
                if ((object)m_Parent != null) m_Parent.children.Remove(this);
                // localPosition stays as it is when the parent changes, unlike Unity, where
                // setting parent keeps the world position and changes localPosition.
                m_Parent = value;
                if ((object)value != null) value.children.Add(this);
            }
        }

        Vector3 lossyScale
        {
            get
            {
                Vector3 s = (object)m_Parent == null ? Vector3.one : m_Parent.lossyScale;
                return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
            }
        }

        /// <summary>The world position, through the parents' positions and scales.</summary>
        public Vector3 position
        {
            get
            {
                // Rotation is ignored here, unlike Unity, which also turns each offset by the
                // parents' rotations.
                if ((object)m_Parent == null) return localPosition;
                Vector3 s = m_Parent.lossyScale;
                Vector3 p = m_Parent.position;
                return new Vector3(p.x + s.x * localPosition.x, p.y + s.y * localPosition.y, p.z + s.z * localPosition.z);
            }
            set { localPosition = (object)m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Vector3 InverseTransformPoint(Vector3 world)
        {
            Vector3 s = lossyScale;
            Vector3 p = position;
            return new Vector3((world.x - p.x) / s.x, (world.y - p.y) / s.y, (world.z - p.z) / s.z);
        }
    }
}

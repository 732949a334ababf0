// Stand-in for the Unity engine (not rebuilt): the object model. GameObjects with their components,
// the Transform hierarchy, activation and the messages Unity sends, called by name as Unity calls them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags { HideInHierarchy = 1, NotEditable = 8 }

    public class Object
    {
        private string objname = "";
        internal bool destroyed;
        public HideFlags hideFlags { get; set; }

        public virtual string name { get { return objname; } set { objname = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool anull = ReferenceEquals(a, null) || a.destroyed;
            bool bnull = ReferenceEquals(b, null) || b.destroyed;
            if (anull || bnull) return anull && bnull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && this == null; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj == null) return;
            if (t > 0f) { EngineHost.Later(t, () => Destroy(obj)); return; }
            EngineHost.pendingdestroy.Add(obj);
        }
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj is Component c ? c.gameObject : obj as GameObject;
            // Only the root's own scene field is changed, so its descendants still report their
            // old scene, whereas in Unity every object under a root reports the root's scene.
            // Called for a child, this stub moves the child's whole root, while Unity warns that
            // the call only works for root objects and leaves the object where it is.
            if (go != null) go.transform.root.gameObject.scene = SceneManagement.SceneManager.dontdestroy;
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)EngineHost.Clone(original, parent); }
        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return EngineHost.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeself = true;
        public Transform transform { get; private set; }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public SceneManagement.Scene scene { get; internal set; }
        public GameObject gameObject { get { return this; } }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            scene = EngineHost.SceneForNewObjects();
            EngineHost.objects.Add(this);
            transform = new Transform();
            Attach(transform);
        }

        public bool activeSelf { get { return activeself; } }
        public bool activeInHierarchy { get { return !destroyed && activeself && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (activeself == value) return;
            bool before = activeInHierarchy;
            activeself = value;
            if (before != activeInHierarchy) EngineHost.ActiveChanged(this, activeInHierarchy);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            EngineHost.Added(c);
            return c;
        }

        public T GetComponent<T>() { return components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return transform.SelfAndDescendants().Where(t => includeInactive || t.gameObject.activeInHierarchy)
                .SelectMany(t => t.gameObject.components).Where(c => !c.destroyed).OfType<T>().ToArray();
        }

        public void SendMessage(string method, object value = null) { foreach (Component c in components.ToArray()) EngineHost.Send(c, method, value == null ? null : new[] { value }); }

        public static GameObject Find(string name)
        {
            foreach (GameObject root in EngineHost.AllObjects().Where(g => g.transform.parent == null && g.activeInHierarchy))
            {
                if (!name.Contains("/")) { Transform t = root.transform.SelfAndDescendants().FirstOrDefault(x => x.name == name && x.gameObject.activeInHierarchy); if (t != null) return t.gameObject; }
                else if (name.StartsWith(root.name + "/")) { Transform t = root.transform.Find(name.Substring(root.name.Length + 1)); if (t != null && t.gameObject.activeInHierarchy) return t.gameObject; }
            }
            return null;
        }
    }

    public class Component : Object
    {
        private GameObject owner;
        public GameObject gameObject { get { return owner; } internal set { owner = value; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner != null ? owner.name : base.name; } set { if (owner != null) owner.name = value; else base.name = value; } }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return owner.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        private bool isenabled = true;
        internal bool awoken, started, enabledcalled;
        public bool enabled
        {
            get { return isenabled; }
            set
            {
                if (isenabled == value) return;
                isenabled = value;
                if (awoken && gameObject.activeInHierarchy) EngineHost.Send(this, value ? "OnEnable" : "OnDisable", null);
            }
        }
        public bool isActiveAndEnabled { get { return !destroyed && isenabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartRoutine(this, routine); }
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            MethodInfo m = EngineHost.FindMethod(GetType(), methodName);
            object r = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            return StartCoroutine((IEnumerator)r);
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.stopped = true; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            T o = (T)Activator.CreateInstance(typeof(T), true);
            EngineHost.Send(o, "Awake", null);
            EngineHost.Send(o, "OnEnable", null);
            return o;
        }
    }

    public class Transform : Component, IEnumerable
    {
        private Transform parentt;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get { return parentt; } set { SetParent(value, true); } }
        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            bool before = gameObject.activeInHierarchy;
            parentt?.children.Remove(this);
            parentt = p;
            p?.children.Add(this);
            // Only this object's scene changes; descendants keep their old value, unlike Unity,
            // where a whole hierarchy always lies in one scene.
            if (p != null) gameObject.scene = p.gameObject.scene;
            // Only the world position survives reparenting here. Unity with worldPositionStays
            // also keeps world rotation and scale by changing localRotation and localScale; this
            // stub leaves both untouched.
            if (worldPositionStays) position = world;
            if (before != gameObject.activeInHierarchy) EngineHost.ActiveChanged(gameObject, gameObject.activeInHierarchy);
        }
        public Transform root { get { Transform t = this; while (t.parentt != null) t = t.parentt; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }
        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform c in children.ToList())
                foreach (Transform d in c.SelfAndDescendants()) yield return d;
        }

        public Vector3 position
        {
            get { return parentt == null ? localPosition : parentt.TransformPoint(localPosition); }
            set { localPosition = parentt == null ? value : parentt.InverseTransformPoint(value); }
        }
        /// <summary>
        /// The rotation has a getter only, while Unity's Transform.rotation can also be set.
        /// </summary>
        public Quaternion rotation
        {
            get { return parentt == null ? localRotation : parentt.rotation * localRotation; }
        }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } }
        public Vector3 lossyScale { get { return parentt == null ? localScale : Vector3.Scale(parentt.lossyScale, localScale); } }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, d = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
        }
    }
}

// Stand-in for the Unity engine (4.x API): objects, components and messages, only the members the
// game's scripts call. No drawing, sound device or physics. The frame loop is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public enum Space { World, Self }

    public class HideInInspector : Attribute { }

    public class Object
    {
        internal bool isDestroyed;
        public virtual string name { get; set; }

        // As in the engine, a destroyed object compares equal to null and converts to false.
        static bool IsNull(Object obj) { return (object)obj == null || obj.isDestroyed; }
        public static implicit operator bool(Object obj) { return !IsNull(obj); }
        public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return this == other as Object; }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>
        /// Clones a GameObject with its children and components. A prefab is kept as an inactive
        /// object, so the clone is activated.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject clone = ((GameObject)original).Clone(null);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            clone.SetActive(true);
            return clone;
        }

        /// <summary>
        /// Unity destroys at the end of the frame and, for a component, removes only that
        /// component; this stub destroys at once and always takes the whole object and its
        /// children.
        /// </summary>
        public static void Destroy(Object obj)
        {
            GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
            go.transform.parent = null;
            go.DestroyTree();
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            (obj as GameObject ?? ((Component)obj).gameObject).isKeptOnLoad = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in Engine.objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (type.IsInstanceOfType(c)) return c;
            return null;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool isKeptOnLoad;
        public bool activeSelf { get; private set; }
        public string tag = "Untagged";
        public Transform transform { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && ! isDestroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public AudioSource audio { get { return GetComponent<AudioSource>(); } }

        public void SetActive(bool value)
        {
            activeSelf = value;
            Engine.Wake(this);
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component c in components)
                if (c is T) return (T)c;
            return null;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        /// <summary>
        /// Unity also accepts a path with "/" here; this stub matches the name alone.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.objects)
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        /// <summary>Calls the method by name, private or public, on every component of the object.</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool isReceived = false;
            foreach (Component c in components.ToArray())
                isReceived |= Engine.Call(c, methodName, value);
            if (! isReceived && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
        }

        /// <summary>Sends the message to the object and to its active children.</summary>
        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            // Unity applies options to the object itself too; this stub ignores them there and
            // never reports a missing receiver on it.
            SendMessage(methodName, null, SendMessageOptions.DontRequireReceiver);
            foreach (Transform child in transform.children.ToArray())
                if (child.gameObject.activeSelf) child.gameObject.BroadcastMessage(methodName, options);
        }

        internal GameObject Clone(Transform parent)
        {
            GameObject clone = new GameObject(name);
            clone.tag = tag;
            clone.activeSelf = activeSelf;
            clone.transform.parent = parent;
            clone.transform.position = transform.position;
            clone.transform.rotation = transform.rotation;
            foreach (Component c in components)
            {
                if (c is Transform) continue;
                Component copy = (Component)c.Copy();
                copy.gameObject = clone;
                clone.components.Add(copy);
            }
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.Clone(clone.transform);
            return clone;
        }

        internal void DestroyTree()
        {
            isDestroyed = true;
            Engine.objects.Remove(this);
            foreach (Component c in components) c.isDestroyed = true;
            foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyTree();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public AudioSource audio { get { return gameObject.GetComponent<AudioSource>(); } }
        public Collider collider { get { return gameObject.GetComponent<Collider>(); } }
        public Renderer renderer { get { return gameObject.GetComponent<Renderer>(); } }

        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

        internal virtual object Copy() { return MemberwiseClone(); }
    }

    public class MonoBehaviour : Component
    {
        internal bool isAwake, isStarted;

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.StartCoroutine(this, routine);
        }

        internal override object Copy()
        {
            MonoBehaviour copy = (MonoBehaviour)MemberwiseClone();
            copy.isAwake = copy.isStarted = false;
            return copy;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal List<Transform> children = new List<Transform>();
        private Transform mParent;
        private Vector3 mPosition;
        /// <summary>
        /// A plain field here: setting it turns no child, whereas Unity's rotation turns the
        /// children with their parent.
        /// </summary>
        public Quaternion rotation = Quaternion.identity;

        /// <summary>World position; children move with their parent.</summary>
        public Vector3 position
        {
            get { return mPosition; }
            set
            {
                Vector3 delta = value - mPosition;
                mPosition = value;
                foreach (Transform child in children) child.position = child.position + delta;
            }
        }

        public Vector3 right { get { return rotation * new Vector3(1, 0, 0); } }

        public Transform parent
        {
            get { return mParent; }
            set
            {
                if (mParent != null) mParent.children.Remove(this);
                mParent = value;
                if (value != null) value.children.Add(this);
            }
        }

        /// <summary>
        /// Unity also accepts a path with "/"; this stub matches direct children's names only.
        /// </summary>
        public Transform Find(string name)
        {
            foreach (Transform child in children)
                if (child.name == name) return child;
            return null;
        }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position = position + (relativeTo == Space.Self ? rotation * translation : translation);
        }

        public void Rotate(Vector3 eulerAngles)
        {
            rotation = rotation * Quaternion.Euler(eulerAngles.x, eulerAngles.y, eulerAngles.z);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public bool isVisible;      // Set by the host: there is no camera drawing.
    }

    /// <summary>No sound device: a sound plays for clipLength game seconds; no clip, no sound.</summary>
    public class AudioSource : Component
    {
        public bool enabled = true;
        public float volume = 1;
        public float clipLength;
        private float timeEnd = -1;

        public bool isPlaying { get { return enabled && Time.time < timeEnd; } }

        public void Play()
        {
            if (enabled && clipLength > 0) timeEnd = Time.time + clipLength;
        }

        public void Stop() { timeEnd = -1; }
    }
}

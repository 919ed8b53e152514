// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform and RectTransform, with the messages (Awake, OnEnable, OnDisable)
// sent as objects are shown and hidden. The frame loop itself lives in Player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.destroyed;
        }

        /// <summary>Copies the object with its children and components under parent.</summary>
        public static GameObject Instantiate(GameObject original, Transform parent, bool worldPositionStays)
        {
            // The copy keeps the original's name, where Unity appends (Clone), and
            // worldPositionStays is ignored since nothing here has a position.
            GameObject copy = original.Copy(parent);
            if (copy.activeInHierarchy) Player.Activate(copy);
            return copy;
        }

        public static void Destroy(Object obj)
        {
            // Takes effect at once, not at the end of the frame as in Unity; a component is only
            // marked, with no OnDisable call, and stays in its object's component list.
            if (!obj) return;
            GameObject go = obj as GameObject;
            if (go == null) { obj.destroyed = true; return; }
            if (go.activeInHierarchy) Player.Deactivate(go);
            go.MarkDestroyed();
            go.transform.SetParent(null);
            Player.roots.Remove(go);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        /// <summary>The components of objects active in the hierarchy, in hierarchy order.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Player.Live().OfType<T>().ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;

        public Transform transform { get; private set; }

        /// <summary>Listing typeof(RectTransform) among the types gives the object a RectTransform.</summary>
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Player.roots.Add(this);
            foreach (Type type in types.Where(t => t != typeof(RectTransform))) AddComponent(type);
        }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            if (value)
            {
                active = true;
                if (activeInHierarchy) Player.Activate(this);
            }
            else
            {
                bool was = activeInHierarchy;
                List<Component> shown = was ? Shown() : null;
                active = false;
                if (was) Player.Deactivate(shown);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            if (activeInHierarchy) Player.Activate(this);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>Inactive objects and what lies below them are skipped, as in Unity.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            return Shown().OfType<T>().ToArray();
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, SendMessageOptions.RequireReceiver);
        }

        /// <summary>Calls the method of that name, private ones included, on every component.</summary>
        public void SendMessage(string methodName, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component component in components.ToList())
                received |= Player.Call(component, methodName);
            // Unity logs an error when no component receives a RequireReceiver message; this stub
            // throws instead.
            if (!received && options == SendMessageOptions.RequireReceiver)
                throw new InvalidOperationException("SendMessage " + methodName + " has no receiver on " + name);
        }

        /// <summary>The components of this object and its descendants that are active in the hierarchy.</summary>
        internal List<Component> Shown()
        {
            return Subtree(true).SelectMany(g => g.components).ToList();
        }

        /// <summary>Marks this object, what lies below it and their components as destroyed.</summary>
        internal void MarkDestroyed()
        {
            foreach (GameObject g in Subtree(false))
            {
                g.destroyed = true;
                foreach (Component component in g.components) component.destroyed = true;
            }
        }

        /// <summary>This object and its descendants; with onlyActive, only those active in the hierarchy.</summary>
        internal IEnumerable<GameObject> Subtree(bool onlyActive)
        {
            if (onlyActive && !activeInHierarchy) yield break;
            yield return this;
            foreach (Transform child in transform.children.ToList())
                foreach (GameObject g in child.gameObject.Subtree(onlyActive))
                    yield return g;
        }

        internal GameObject Copy(Transform parent)
        {
            bool was = Player.building;
            Player.building = true;
            GameObject copy = new GameObject(name);
            copy.active = active;
            copy.transform.SetParent(parent);
            foreach (Component component in components.Skip(1))
            {
                // MemberwiseClone is shallow: reference fields such as lists and events are shared
                // with the original, and unserialized fields are copied as well, where Unity gives
                // the clone its own serialized data and leaves the rest at their defaults.
                Component clone = (Component)component.MemberwiseCopy();
                clone.gameObject = copy;
                clone.ResetState();
                copy.components.Add(clone);
            }
            foreach (Transform child in transform.children) child.gameObject.Copy(copy.transform);
            Player.building = was;
            return copy;
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }

        internal object MemberwiseCopy()
        {
            return MemberwiseClone();
        }

        internal virtual void ResetState() { }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;
        internal bool live;
        internal bool awoken;
        internal bool started;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (value && gameObject.activeInHierarchy) Player.Activate(gameObject);
                else if (!value && live) Player.Deactivate(new List<Component> { this });
            }
        }

        internal override void ResetState()
        {
            live = awoken = started = false;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Player.Start(this, routine);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine((IEnumerator)Player.Find(GetType(), methodName, 0).Invoke(this, null));
        }

        public void Invoke(string methodName, float time)
        {
            Player.Schedule(this, methodName, time);
        }
    }

    public class Transform : Component
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get { return parentTransform; } }

        public void SetParent(Transform newParent)
        {
            // Moving an object under an inactive parent sends no OnDisable here, and moving it out
            // sends no OnEnable, unlike Unity.
            if (parentTransform != null) parentTransform.children.Remove(this);
            else Player.roots.Remove(gameObject);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            else Player.roots.Add(gameObject);
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform FindChild(string childName)
        {
            // Only direct children are matched, by exact name; Unity's Transform.Find also follows
            // paths such as a/b.
            return children.FirstOrDefault(c => c.gameObject.name == childName);
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// A plain writable field here, where Unity computes a read-only rect from the anchors and
        /// size.
        /// </summary>
        public Rect rect;
    }
}

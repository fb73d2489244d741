// Stand-in for Unity's UnityEngine scene graph: GameObject, Component, Transform and the MonoBehaviour
// lifecycle, kept plain so the game's scripts run outside Unity (see Host.cs for the frames that drive it).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private string objectName = string.Empty;

        public virtual string name { get => objectName; set => objectName = value; }

        public static T FindObjectOfType<T>() where T : Object => Engine.AllObjects().SelectMany(g => g.components).OfType<T>().FirstOrDefault();

        public override string ToString() => name;
    }

    /// <summary>Stand-in UI types that GetComponent adds when missing, as the unwritten scenes would have held them.</summary>
    public interface IAddedOnDemand { }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;
        private bool active = true;

        public string tag { get; set; } = "Untagged";

        public Transform transform { get; }

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            // Every object gets a RectTransform here, where Unity gives a plain Transform to
            // objects outside the UI.
            transform = new RectTransform();
            Attach(transform);
            Engine.roots.Add(this);
        }

        public bool activeSelf => active;

        public bool activeInHierarchy => !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) Engine.ActivationChanged(this, !was, true);
        }

        public T GetComponent<T>()
        {
            T found = components.OfType<T>().FirstOrDefault();
            // Unity's GetComponent returns null here instead of adding one.
            if (found == null && typeof(IAddedOnDemand).IsAssignableFrom(typeof(T))) return (T)(object)AddComponent(typeof(T));
            return found;
        }

        internal T Existing<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) || type == typeof(Transform)) return transform;
            Component c = (Component)Activator.CreateInstance(type);
            Attach(c);
            Engine.Added(c);
            return c;
        }

        private void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public T GetComponentInChildren<T>() => transform.GetComponentInChildren<T>();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>()
        {
            T found = Search<T>(transform);
            // the scenes are not written: a missing Text is the child "Text" that a button or label holds
            return found == null && typeof(T) == typeof(UI.Text) ? transform.Find("Text").GetComponent<T>() : found;
        }

        private static T Search<T>(Transform t)
        {
            T found = t.gameObject.Existing<T>();
            // Inactive children are searched too, unlike Unity's GetComponentInChildren, which
            // skips inactive objects by default.
            for (int i = 0; found == null && i < t.children.Count; i++) found = Search<T>(t.children[i]);
            return found;
        }

        public T GetComponentInParent<T>()
        {
            // Inactive objects are checked too, while Unity's GetComponentInParent skips them by
            // default.
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.Existing<T>();
                if (found != null) return found;
            }
            return default;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 position { get; set; }
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get => parentTransform; set => SetParent(value); }

        public int childCount => children.Count;

        /// <summary>
        /// Position is left as it was, while Unity's SetParent keeps the world position by changing
        /// the local one.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            if (parentTransform == newParent) return;
            bool was = gameObject.activeInHierarchy;
            if (parentTransform != null) parentTransform.children.Remove(this);
            else Engine.roots.Remove(gameObject);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            else Engine.roots.Add(gameObject);
            if (was != gameObject.activeInHierarchy) Engine.ActivationChanged(gameObject, !was, false);
        }

        /// <summary>Finds the child at the path; the scenes are not written, so a missing child is created.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = t.children.FirstOrDefault(c => c.name == part);
                if (next == null)
                {
                    next = new GameObject(part).transform;
                    next.SetParent(t);
                }
                t = next;
            }
            return t;
        }

        /// <summary>The child at the path if it exists, without creating it.</summary>
        public Transform Existing(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        /// <summary>The child at index; missing children up to it are created.</summary>
        public Transform GetChild(int index)
        {
            while (children.Count <= index) new GameObject(children.Count.ToString()).transform.SetParent(this);
            return children[index];
        }

        public void SetAsLastSibling()
        {
            // A root object is left where it is, while Unity moves it last among the scene's
            // roots.
            if (parentTransform == null) return;
            parentTransform.children.Remove(this);
            parentTransform.children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 pivot { get; set; }
        public Vector2 sizeDelta { get; set; }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb && gameObject != null && gameObject.activeInHierarchy) Engine.EnabledChanged(mb, value);
            }
        }

        public bool isActiveAndEnabled => isEnabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopAllCoroutines() => Engine.StopCoroutines(this);

        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
    }

    public sealed class Camera : Behaviour
    {
        /// <summary>
        /// Only root objects count here, enabled or not, while Unity's Camera.main takes the first
        /// enabled camera tagged MainCamera anywhere in the scene.
        /// </summary>
        public static Camera main => Engine.roots.Where(g => g.tag == "MainCamera").Select(g => g.Existing<Camera>()).FirstOrDefault(c => c != null);
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace
    }

    public sealed class Canvas : Behaviour, IAddedOnDemand
    {
        public int targetDisplay { get; set; }
        public RenderMode renderMode { get; set; }
    }
}

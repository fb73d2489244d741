// Stand-in for the Unity player loop: a virtual clock, frames of 0.02 s, the MonoBehaviour lifecycle
// (Awake, OnEnable, Start, Update, OnDisable), coroutines, Invoke and scene loading. An exception in a
// script is logged to stderr and play goes on, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float time => (float)(Engine.frame * Engine.Step);
        /// <summary>
        /// Always 0.02 here; in Unity it is the measured length of the last frame.
        /// </summary>
        public static float deltaTime => (float)Engine.Step;
        /// <summary>
        /// This stub returns the virtual frame clock, the same as time; in Unity it is real time
        /// since startup.
        /// </summary>
        public static float realtimeSinceStartup => time;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal double resumeAt;
        internal object waitFor;
        internal bool done;
    }

    internal static class Engine
    {
        internal const double Step = 0.02;
        internal static long frame;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static IEnumerable<GameObject> AllObjects() => roots.ToList().SelectMany(r => Walk(r.transform)).Select(t => t.gameObject);

        private static IEnumerable<Transform> Walk(Transform t) => new[] { t }.Concat(t.children.ToList().SelectMany(Walk));

        internal static void Added(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            behaviours.Add(mb);
            if (!mb.gameObject.activeInHierarchy) return;
            Awake(mb);
            if (mb.enabled) Call(mb, "OnEnable");
        }

        private static void Awake(MonoBehaviour mb)
        {
            if (mb.awoken) return;
            mb.awoken = true;
            Call(mb, "Awake");
        }

        internal static void ActivationChanged(GameObject go, bool nowActive, bool isRoot)
        {
            if (!isRoot && !go.activeSelf) return;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (nowActive)
                {
                    Awake(mb);
                    if (mb.enabled) Call(mb, "OnEnable");
                }
                else
                {
                    if (mb.enabled) Call(mb, "OnDisable");
                    StopCoroutines(mb);
                }
            }
            foreach (Transform child in go.transform.children.ToList()) ActivationChanged(child.gameObject, nowActive, false);
        }

        internal static void EnabledChanged(MonoBehaviour mb, bool enabled)
        {
            Awake(mb);
            Call(mb, enabled ? "OnEnable" : "OnDisable");
        }

        /// <summary>Calls a lifecycle or invoked method by name, as Unity does, logging what it throws.</summary>
        internal static void Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = Method(mb.GetType(), name);
            if (m == null) return;
            try
            {
                // A Start or other lifecycle method declared as IEnumerator is only invoked here
                // and its iterator dropped, so its body never runs; Unity starts such a method as
                // a coroutine.
                m.Invoke(mb, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        private static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methods[(type, name)] = found;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Resume(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == owner)) co.done = true;
            coroutines.RemoveAll(c => c.done);
        }

        private static void Resume(Coroutine co)
        {
            co.waitFor = null;
            while (!co.done && co.stack.Count > 0)
            {
                IEnumerator e = co.stack.Peek();
                bool more;
                try
                {
                    more = e.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    co.done = true;
                    break;
                }
                if (co.done) break;
                if (!more)
                {
                    co.stack.Pop();
                    continue;
                }
                object y = e.Current;
                if (y is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                // WaitForEndOfFrame falls through to this default and resumes on the next frame;
                // Unity resumes it at the end of the same frame.
                co.resumeAt = (frame + 1) * Step;
                if (y is WaitForSeconds w) co.resumeAt = Math.Max(co.resumeAt, frame * Step + w.seconds - 1e-6);
                else if (y is Coroutine || y is AsyncOperation) co.waitFor = y;
                return;
            }
            co.done = true;
        }

        private static bool Due(Coroutine co)
        {
            if (co.waitFor is Coroutine c) return c.done;
            if (co.waitFor is AsyncOperation op) return op.isDone;
            return frame * Step >= co.resumeAt;
        }

        /// <summary>One frame: Start for the newly enabled, Update, coroutines, Invoke, then scene loading.</summary>
        internal static void Frame()
        {
            frame++;
            foreach (MonoBehaviour mb in behaviours.ToList())
            {
                if (mb.started || !mb.awoken || !mb.isActiveAndEnabled || mb.gameObject.destroyed) continue;
                mb.started = true;
                Call(mb, "Start");
            }
            foreach (MonoBehaviour mb in behaviours.ToList())
                if (mb.started && mb.isActiveAndEnabled && !mb.gameObject.destroyed) Call(mb, "Update");
            foreach (Coroutine co in coroutines.ToList())
                if (!co.done && Due(co)) Resume(co);
            coroutines.RemoveAll(c => c.done);
            foreach (var due in invokes.Where(i => i.at <= Time.time + 1e-4).ToList())
            {
                invokes.Remove(due);
                if (!due.owner.gameObject.destroyed) Call(due.owner, due.method);
            }
            AsyncOperation op = loads.FirstOrDefault();
            if (op == null) return;
            // Progress climbs by 0.1 a frame up to 0.9 whatever the scene holds; in Unity it
            // follows the real load.
            if (op.progress < 0.9f) op.progress = Math.Min(0.9f, op.progress + 0.1f);
            else if (op.allowSceneActivation)
            {
                loads.Remove(op);
                Load(op.scene);
                op.progress = 1f;
                op.isDone = true;
            }
        }

        /// <summary>Destroys the current scene's objects and builds the named scene.</summary>
        internal static void Load(string scene)
        {
            foreach (GameObject root in roots.ToList())
            {
                if (root.activeInHierarchy) ActivationChanged(root, false, true);
                // Objects are only flagged as destroyed after OnDisable; no OnDestroy is called,
                // while Unity calls it on each object of an unloaded scene.
                foreach (GameObject go in Walk(root.transform).Select(t => t.gameObject)) go.destroyed = true;
            }
            roots.Clear();
            behaviours.RemoveAll(b => b.gameObject.destroyed);
            invokes.RemoveAll(i => i.owner.gameObject.destroyed);
            scenes[scene]();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation { scene = sceneName };
            Engine.loads.Add(op);
            return op;
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal string scene;

        public float progress { get; internal set; }

        public bool allowSceneActivation { get; set; } = true;

        public bool isDone { get; internal set; }
    }
}

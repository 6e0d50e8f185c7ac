// Stand-in for the Unity engine: the player loop (host API), Time and script messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now, unscaledNow, fixedAccumulator;
        internal static float frameScale = 1;
        internal static bool inFixedStep;

        public static float timeScale { get; set; } = 1;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float deltaTime => inFixedStep ? fixedDeltaTime : Engine.FrameTime * frameScale;
        public static float time => (float)now;
        public static int frameCount { get; internal set; }
    }

    /// <summary>
    /// Host-side driver of the simulated player loop; time only moves when the host runs frames.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 0.02f;
        const double Step = 0.02, Eps = 1e-6;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly HashSet<long> touching = new HashSet<long>();

        internal class InvokeEntry { internal MonoBehaviour target; internal string method; internal double due; internal float rate; }

        /// <summary>Runs one frame: scene load, Start, fixed steps with triggers, Update, coroutines, invokes, tweens, destroys.</summary>
        public static void Frame()
        {
            Time.frameCount++;
            Time.frameScale = Time.timeScale;
            double scaled = Step * Time.timeScale;
            Time.unscaledNow += Step;
            Time.now += scaled;
            SceneManagement.SceneManager.ProcessLoads();
            for (int i = 0; i < startQueue.Count; i++)
            {
                var b = startQueue[i];
                b.queued = false;
                if (b.isOn && !b.started) { b.started = true; Send(b, "Start"); }
            }
            startQueue.Clear();
            Time.fixedAccumulator += scaled;
            while (Time.fixedAccumulator >= Time.fixedDeltaTime - Eps)
            {
                Time.fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                try { SendAll("FixedUpdate"); CheckTriggers(); }
                finally { Time.inFixedStep = false; }
            }
            // Only FixedUpdate and Update go to every behaviour each frame here; Unity also sends
            // LateUpdate after Update.
            SendAll("Update");
            RunCoroutines();
            RunInvokes();
            DG.Tweening.DOTween.Update(Time.deltaTime);
            var queue = destroyQueue.ToArray();
            destroyQueue.Clear();
            foreach (var o in queue) DestroyNow(o);
        }

        /// <summary>Runs frames until the given unscaled time has passed.</summary>
        public static void Run(float seconds)
        {
            int n = (int)Math.Ceiling(seconds / Step - 1e-4);
            for (int i = 0; i < n; i++) Frame();
        }

        /// <summary>Destroys every object and drops all pending work; PlayerPrefs and scene registrations stay.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToArray()) if (go.transform.parent is null) DestroyNow(go);
            objects.Clear(); behaviours.Clear(); startQueue.Clear(); colliders.Clear(); destroyQueue.Clear();
            coroutines.Clear(); invokes.Clear(); touching.Clear();
            SceneManagement.SceneManager.pending.Clear();
            DG.Tweening.DOTween.Clear();
            Time.now = Time.unscaledNow = Time.fixedAccumulator = 0;
            Time.frameCount = 0;
            Time.timeScale = Time.frameScale = 1;
        }

        internal static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed) return;
            if (o is GameObject go)
            {
                go.dying = true;
                go.RefreshActive();
                MarkDestroyed(go);
                if (go.transform.parent is Transform p) RemoveRef(p.children, go.transform);
            }
            else if (o is Component c && c is not Transform)
            {
                c.destroyed = true;
                if (c is Behaviour b) b.UpdateState();
                Forget(c);
                RemoveRef(c.go.components, c);
            }
            else o.destroyed = true;
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            RemoveRef(objects, go);
            foreach (var c in go.components) { c.destroyed = true; Forget(c); }
            foreach (var child in go.transform.children.ToArray()) MarkDestroyed(child.go);
        }

        static void Forget(Component c)
        {
            if (c is MonoBehaviour mb) { RemoveRef(behaviours, mb); StopCoroutines(mb); invokes.RemoveAll(i => ReferenceEquals(i.target, mb)); }
            if (c is Collider col) RemoveRef(colliders, col);
        }

        /// <summary>Removes by reference: a destroyed Object equals null and every other destroyed Object.</summary>
        internal static void RemoveRef<T>(List<T> list, T item) where T : class
        {
            int i = list.FindIndex(x => ReferenceEquals(x, item));
            if (i >= 0) list.RemoveAt(i);
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>Finds a message walking up from the most derived class; the first class declaring it wins.</summary>
        internal static MethodInfo Find(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (methods.TryGetValue(key, out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length == argCount) { m = mi; break; }
            return methods[key] = m;
        }

        /// <summary>Calls a message if the object declares it; a returned IEnumerator runs as a coroutine.</summary>
        internal static void Send(object target, string name, params object[] args)
        {
            var m = Find(target.GetType(), name, args.Length);
            if (m == null) return;
            var result = Invoke(m, target, args);
            if (result is IEnumerator e && target is MonoBehaviour mb) StartCoroutine(mb, e);
        }

        internal static object Call(MonoBehaviour target, string name)
        {
            var m = Find(target.GetType(), name, 0);
            // A missing method throws here, where Unity's Invoke only logs an error and goes on.
            if (m == null) throw new MissingMethodException(target.GetType().Name, name);
            return Invoke(m, target, Array.Empty<object>());
        }

        static object Invoke(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }

        static void SendAll(string message)
        {
            foreach (var b in behaviours.ToArray())
                if (b.isOn && b.started && !b.destroyed) Send(b, message);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.go.activeH)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            co.Step();
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines.ToArray()) if (ReferenceEquals(co.owner, owner)) co.Stop();
        }

        static void RunCoroutines()
        {
            foreach (var co in coroutines.ToArray())
                if (!co.done && co.Ready()) co.Step();
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float rate)
        {
            invokes.Add(new InvokeEntry { target = target, method = method, due = Time.now + time, rate = rate });
        }

        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (!invokes.Contains(i) || Time.now < i.due - Eps) continue;
                if (i.rate > 0) i.due += i.rate; else invokes.Remove(i);
                Call(i.target, i.method);
            }
        }

        static void CheckTriggers()
        {
            var active = colliders.FindAll(c => c.enabled && c.go.activeH);
            var boxes = active.ConvertAll(c => c.WorldBounds());
            var now = new HashSet<long>();
            var enter = new List<(Collider, Collider)>();
            for (int i = 0; i < active.Count; i++)
                for (int j = i + 1; j < active.Count; j++)
                {
                    Collider a = active[i], b = active[j];
                    // Any pair whose boxes overlap with a trigger on either side counts here, with
                    // no Rigidbody needed, whereas Unity needs a Rigidbody on one of the two; only
                    // OnTriggerEnter is sent, never OnTriggerStay or OnTriggerExit.
                    if (a.go == b.go || !(a.isTrigger || b.isTrigger) || !Overlap(boxes[i], boxes[j])) continue;
                    int ia = a.GetInstanceID(), ib = b.GetInstanceID();
                    long key = ((long)Math.Min(ia, ib) << 32) | (uint)Math.Max(ia, ib);
                    now.Add(key);
                    if (!touching.Contains(key)) enter.Add((a, b));
                }
            touching.Clear();
            touching.UnionWith(now);
            foreach (var (a, b) in enter)
            {
                foreach (var c in a.go.components.ToArray()) if (c is MonoBehaviour m && !b.destroyed) Send(m, "OnTriggerEnter", b);
                foreach (var c in b.go.components.ToArray()) if (c is MonoBehaviour m && !a.destroyed) Send(m, "OnTriggerEnter", a);
            }
        }

        static bool Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b) =>
            a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y && a.min.z < b.max.z && b.min.z < a.max.z;
    }
}

// Stand-in for Unity's player loop: scenes, frames, messages, coroutines, invokes and the main thread's SynchronizationContext, driven by the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<InvokeEntry> invokes = new List<InvokeEntry>();
        internal static int building;
        internal static double now;
        internal static long frame;
        internal static string pendingScene;
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static MainThreadContext context = new MainThreadContext();

        public static List<Exception> Exceptions { get; } = new List<Exception>();
        public static List<string> Logs { get; } = new List<string>();

        public static IEnumerable<GameObject> Roots
        {
            get { foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null) yield return go; }
        }

        public static void Reset(string persistentDataPath)
        {
            foreach (GameObject go in objects.ToArray()) Destroy(go);
            objects.Clear(); coroutines.Clear(); invokes.Clear();
            pendingScene = null;
            Input.touches = new Touch[0]; Input.keysUp.Clear();
            lock (Logs) Logs.Clear();
            Exceptions.Clear();
            now = 0; frame = 0;
            Application.targetFrameRate = 30;
            Directory.CreateDirectory(persistentDataPath);
            Application.persistentDataPath = persistentDataPath;
            PlayerPrefs.Load();
            context = new MainThreadContext();
            SynchronizationContext.SetSynchronizationContext(context);
        }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        public static void SetTouches(params Touch[] touches) { Input.touches = touches; }
        public static void KeyUp(KeyCode key) { Input.keysUp.Add(key); }

        public static void Pause(bool pause) { Broadcast("OnApplicationPause", false, pause); }

        public static void Run(float seconds)
        {
            double end = now + seconds - 1e-6;
            while (now < end) Frame();
        }

        public static void Frame()
        {
            SynchronizationContext.SetSynchronizationContext(context);
            // Simulated time advances by a fixed 1/targetFrameRate each frame, not by wall-clock
            // time as in Unity.
            now += 1.0 / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);
            frame++;
            context.RunPosted();
            if (pendingScene != null) LoadScene();
            foreach (Component c in Live())
                if (c is Behaviour b && b.enabled && c.awoken && !c.started && c.gameObject.activeInHierarchy && !c.destroyed)
                {
                    c.started = true;
                    Send(c, "Start");
                }
            Broadcast("Update", true);
            foreach (Coroutine co in coroutines.ToArray()) if (!co.done && Due(co)) Step(co);
            coroutines.RemoveAll(co => co.done);
            RunInvokes();
            Broadcast("OnRenderObject", true);
            // OnGUI runs once per frame here; Unity may call it several times per frame, once per
            // GUI event.
            Broadcast("OnGUI", true);
            Input.touches = new Touch[0];
            Input.keysUp.Clear();
        }

        static void LoadScene()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null && !go.keep) Destroy(go);
            Action build;
            if (!scenes.TryGetValue(name, out build)) { Report(new Exception("Scene '" + name + "' couldn't be loaded")); return; }
            try { build(); } catch (Exception e) { Report(e); }
        }

        static List<Component> Live()
        {
            var list = new List<Component>();
            foreach (GameObject go in objects.ToArray())
                if (go.activeInHierarchy) list.AddRange(go.components);
            return list;
        }

        static void Broadcast(string message, bool startedOnly, params object[] args)
        {
            foreach (Component c in Live())
                if (!c.destroyed && c.awoken && c.gameObject.activeInHierarchy
                    && (!startedOnly || c.started && ((Behaviour)c).enabled))
                    Send(c, message, args);
        }

        static bool Due(Coroutine co)
        {
            MonoBehaviour owner = co.owner;
            if (owner.destroyed || !owner.gameObject.activeInHierarchy) { co.done = true; return false; }
            return frame >= co.resumeFrame && now + 1e-6 >= co.resumeAt;
        }

        internal static void Step(Coroutine co)
        {
            object y;
            try
            {
                if (!co.routine.MoveNext()) { co.done = true; return; }
                y = co.routine.Current;
            }
            catch (Exception e) { co.done = true; Report(e); return; }
            co.resumeFrame = frame + 1;
            // Anything but WaitForSeconds resumes next frame; Unity instead waits for a yielded
            // Coroutine to finish.
            co.resumeAt = y is WaitForSeconds w ? now + w.seconds : 0;
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (!invokes.Contains(e)) continue;
                if (e.owner.destroyed) { invokes.Remove(e); continue; }
                if (now + 1e-6 < e.due) continue;
                if (e.rate > 0) e.due += e.rate; else invokes.Remove(e);
                MethodInfo m = FindMethod(e.owner.GetType(), e.method);
                if (m == null) Report(new MissingMethodException("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called."));
                else Call(e.owner, m, null);
            }
        }

        internal static void Wake(GameObject go)
        {
            if (building > 0 || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (!c.awoken && !c.destroyed) Awake(c);
            }
            foreach (Transform child in go.transform.children.ToArray()) Wake(child.gameObject);
        }

        internal static void Awake(Component c)
        {
            c.awoken = true;
            Send(c, "Awake");
        }

        internal static void Destroy(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go) DestroyObject(go);
            else if (obj is Component c) { if (!(c is Transform)) DestroyComponent(c); }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.dying) return;
            c.dying = true;
            if (c.awoken) Send(c, "OnDestroy");
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        static void DestroyObject(GameObject go)
        {
            if (go.dying) return;
            go.dying = true;
            foreach (Component c in go.components.ToArray()) if (!(c is Transform)) DestroyComponent(c);
            foreach (Transform child in go.transform.children.ToArray()) DestroyObject(child.gameObject);
            go.destroyed = go.transform.destroyed = true;
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            objects.Remove(go);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) { found = m; break; }
            return methods[key] = found;
        }

        static void Send(Component c, string message, params object[] args)
        {
            MethodInfo m = FindMethod(c.GetType(), message);
            if (m != null) Call(c, m, args);
        }

        internal static void Call(Component c, MethodInfo m, object[] args)
        {
            try
            {
                if (m.GetParameters().Length == 0) args = null;
                else if (args == null || args.Length == 0) args = new object[1];
                m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e) { Report(e); }
        }

        internal static void Report(Exception e)
        {
            Console.WriteLine(e);
            Exceptions.Add(e);
        }

        class MainThreadContext : SynchronizationContext
        {
            readonly List<KeyValuePair<SendOrPostCallback, object>> queue = new List<KeyValuePair<SendOrPostCallback, object>>();

            public override void Post(SendOrPostCallback d, object state)
            {
                lock (queue) queue.Add(new KeyValuePair<SendOrPostCallback, object>(d, state));
            }
            /// <summary>
            /// Runs the callback at once on the calling thread; Unity's context waits for the main
            /// thread to run it when called from another thread.
            /// </summary>
            public override void Send(SendOrPostCallback d, object state) { d(state); }
            public override SynchronizationContext CreateCopy() { return this; }

            internal void RunPosted()
            {
                KeyValuePair<SendOrPostCallback, object>[] due;
                lock (queue) { due = queue.ToArray(); queue.Clear(); }
                foreach (var p in due)
                {
                    try { p.Key(p.Value); } catch (Exception e) { Report(e); }
                }
            }
        }
    }
}

// Stand-in for the Unity engine (a host program, not rebuilt here): the player loop that the host
// (example/Player.cs) drives one frame at a time. Frame order: Start, Update, coroutines waiting a
// frame, OnGUI, coroutines waiting for the end of the frame, due Invokes, deferred destroys, then a
// requested level load.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Each Frame adds this fixed 0.05 s to the clock, so 20 frames make one second whatever
        /// the real time. In Unity, by contrast, Time.deltaTime follows the real frame length.
        /// </summary>
        public const float FrameTime = 0.05f;

        internal class PendingInvoke
        {
            public MonoBehaviour target;
            public string method;
            public float due;

            public PendingInvoke(MonoBehaviour target, string method, float due)
            {
                this.target = target;
                this.method = method;
                this.due = due;
            }
        }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<PendingInvoke> invokes = new List<PendingInvoke>();
        private static List<Coroutine> nextFrame = new List<Coroutine>();
        private static List<Coroutine> endOfFrame = new List<Coroutine>();
        private static List<Object> toDestroy = new List<Object>();
        private static List<MonoBehaviour> toAwake;
        private static string levelToLoad;
        private static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        internal static float time;
        internal static int frame;

        /// <summary>Builds the named scene's objects and sets their fields, as the editor's scene would.</summary>
        public static Action<string> SceneBuilder;
        /// <summary>Receives the name of each call made to the Android activity.</summary>
        public static Action<string> ActivityCall;
        /// <summary>Where Debug.Log and error lines go.</summary>
        public static TextWriter Out = Console.Out;

        public static string LoadedLevel { get; private set; }
        public static float Time { get { return time; } }

        public static void Reset()
        {
            foreach (GameObject go in objects)
                Kill(go);
            objects.Clear();
            invokes.Clear();
            nextFrame.Clear();
            endOfFrame.Clear();
            toDestroy.Clear();
            toAwake = null;
            levelToLoad = null;
            time = 0f;
            frame = 0;
            LoadedLevel = string.Empty;
            Input.Reset();
            GUI.Reset();
        }

        public static IEnumerable<GameObject> Objects
        {
            get
            {
                foreach (GameObject go in objects.ToArray())
                {
                    if (go && go.activeInHierarchy)
                        yield return go;
                }
            }
        }

        public static void LoadLevel(string name)
        {
            levelToLoad = name;
        }

        /// <summary>Loads a level at once: everything not kept on load goes, the host builds the scene, then Awake runs.</summary>
        public static void LoadNow(string name)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.keepOnLoad && !(go.transform.parent != null && go.transform.parent.gameObject.keepOnLoad))
                    Kill(go);
            }
            objects.RemoveAll(o => o.destroyed);
            LoadedLevel = name;
            toAwake = new List<MonoBehaviour>();
            try
            {
                if (SceneBuilder != null)
                    SceneBuilder(name);
            }
            finally
            {
                List<MonoBehaviour> list = toAwake;
                toAwake = null;
                foreach (MonoBehaviour b in list)
                    Awaken(b);
            }
            DestroyPending();
        }

        internal static void Awaken(MonoBehaviour b)
        {
            if (toAwake != null)
            {
                toAwake.Add(b);
                return;
            }
            if (b.awoken || b.destroyed)
                return;
            b.awoken = true;
            Send(b, "Awake");
        }

        public static void Frame()
        {
            frame++;
            List<MonoBehaviour> live = Behaviours();
            foreach (MonoBehaviour b in live)
            {
                if (!b.started && Runs(b))
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            foreach (MonoBehaviour b in live)
            {
                if (b.started && Runs(b))
                    Send(b, "Update");
            }
            Resume(nextFrame);
            GUI.BeginFrame();
            foreach (MonoBehaviour b in live)
            {
                if (b.started && Runs(b))
                {
                    GUI.BeforeOnGUI();
                    // Each running behaviour gets one OnGUI call per frame here, whereas Unity
                    // calls OnGUI several times a frame, once per GUI event such as layout and
                    // repaint.
                    Send(b, "OnGUI");
                }
            }
            GUI.EndFrame();
            Resume(endOfFrame);
            foreach (PendingInvoke p in invokes.ToArray())
            {
                if (p.due > time + 0.0001f)
                    continue;
                invokes.Remove(p);
                if (!p.target)
                    continue;
                MethodInfo m = Method(p.target.GetType(), p.method);
                if (m == null)
                    Out.WriteLine("Trying to Invoke method: " + p.target.GetType().Name + "." + p.method + " couldn't be called.");
                else
                    Call(p.target, m);
            }
            DestroyPending();
            if (levelToLoad != null)
            {
                string name = levelToLoad;
                levelToLoad = null;
                LoadNow(name);
            }
            Input.EndFrame();
            time += FrameTime;
        }

        public static void Quit()
        {
            // Sends only OnApplicationQuit and destroys nothing; Unity goes on to disable and
            // destroy the objects, running OnDisable and OnDestroy.
            foreach (MonoBehaviour b in Behaviours())
                Send(b, "OnApplicationQuit");
        }

        private static bool Runs(MonoBehaviour b)
        {
            return b.enabled && !b.destroyed && b.gameObject.activeInHierarchy;
        }

        private static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed)
                    continue;
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour && !c.destroyed)
                        list.Add((MonoBehaviour)c);
                }
            }
            return list;
        }

        internal static void QueueDestroy(Object obj)
        {
            toDestroy.Add(obj);
        }

        private static void DestroyPending()
        {
            while (toDestroy.Count > 0)
            {
                Object obj = toDestroy[0];
                toDestroy.RemoveAt(0);
                if (obj is GameObject)
                    Kill((GameObject)obj);
                else if (obj is Component)
                {
                    obj.destroyed = true;
                    ((Component)obj).gameObject.components.Remove((Component)obj);
                }
                else
                    obj.destroyed = true;
            }
            objects.RemoveAll(o => o.destroyed);
        }

        private static void Kill(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components)
                c.destroyed = true;
            foreach (Transform child in go.transform.children.ToArray())
                Kill(child.gameObject);
        }

        internal static void Step(Coroutine c)
        {
            if (!c.owner)
                return;
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                LogException(e);
                return;
            }
            if (!more)
                return;
            // Only WaitForEndOfFrame is told apart. Any other yielded value, a wait for seconds or
            // a nested coroutine included, resumes next frame, where Unity waits out the time or
            // the coroutine.
            if (c.routine.Current is WaitForEndOfFrame)
                endOfFrame.Add(c);
            else
                nextFrame.Add(c);
        }

        private static void Resume(List<Coroutine> list)
        {
            Coroutine[] waiting = list.ToArray();
            list.Clear();
            foreach (Coroutine c in waiting)
            {
                WWW www = c.routine.Current as WWW;
                if (www != null && !www.isDone)
                    list.Add(c);
                else
                    Step(c);
            }
        }

        private static MethodInfo Method(Type type, string name)
        {
            string key = type.FullName + "." + name;
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = m;
            }
            return m;
        }

        private static void Send(MonoBehaviour b, string message)
        {
            MethodInfo m = Method(b.GetType(), message);
            if (m != null)
                Call(b, m);
        }

        private static void Call(MonoBehaviour b, MethodInfo m)
        {
            try
            {
                object result = m.Invoke(b, null);
                if (result is IEnumerator)
                    b.StartCoroutine((IEnumerator)result);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
        }

        internal static void LogException(Exception e)
        {
            Out.WriteLine(e.GetType().Name + ": " + e.Message + " " + FirstFrame(e));
        }

        private static string FirstFrame(Exception e)
        {
            string trace = e.StackTrace ?? string.Empty;
            int end = trace.IndexOf('\n');
            return (end < 0 ? trace : trace.Substring(0, end)).Trim();
        }
    }
}

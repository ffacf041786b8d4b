// Stand-in for the Unity player loop. The host (the example or a test) builds a scene, then calls
// RunFrame; Awake, OnEnable, Start, Update, LateUpdate, OnDisable and OnDestroy are found by name,
// at any access level, as Unity does. This class is the host's plumbing: run a frame, feed input,
// send the phone app's lifecycle, and clear the scene between tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();
        static readonly List<Behaviour> live = new List<Behaviour>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        public static void RunFrame()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;
            foreach (var b in live.ToArray().Where(b => b.running && !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            Broadcast("Update");
            foreach (var routine in routines.ToArray())
            {
                // This stub ends a coroutine only when it finishes or when its owner's object
                // stops being active in the hierarchy. Destroying just the owning behaviour leaves
                // the coroutine running, unlike Unity, which stops a behaviour's coroutines when
                // the behaviour is destroyed.
                if (!routine.owner.gameObject.activeInHierarchy)
                {
                    routines.Remove(routine);
                }
                else if (Time.frameCount > routine.yieldFrame && Time.time >= routine.wakeTime)
                {
                    Step(routine);
                }
            }
            Broadcast("LateUpdate");
            foreach (var obj in doomed.ToArray())
            {
                DestroyNow(obj);
            }
            doomed.Clear();
            Input.Clear();
        }

        public static void Tap(float x, float y)
        {
            Input.tapped = true;
            Input.mousePosition = new Vector3(x, y, 0);
        }

        public static void Drag(float dx, float dy)
        {
            Input.touch = new Touch { deltaPosition = new Vector2(dx, dy) };
        }

        public static void SceneLoaded() => SceneManager.RaiseSceneLoaded();

        public static void Pause(bool paused) => SendToAll("OnApplicationPause", paused);

        public static void Quit() => SendToAll("OnApplicationQuit");

        // Destroys every object of the scene at once, so that a test can build a new one.
        public static void Reset()
        {
            foreach (var root in objects.Where(o => o.transform.parent == null).ToArray())
            {
                DestroyNow(root);
            }
            routines.Clear();
            doomed.Clear();
            SceneManager.Clear();
        }

        static void Broadcast(string message)
        {
            foreach (var b in live.ToArray().Where(b => b.started))
            {
                if (b.running)
                {
                    Send(b, message);
                }
            }
        }

        static void SendToAll(string message, params object[] args)
        {
            foreach (var b in live.ToArray())
            {
                Send(b, message, args);
            }
        }

        internal static void Enter(GameObject go)
        {
            go.inScene = true;
            objects.Add(go);
            foreach (var child in go.transform.children)
            {
                Enter(child.gameObject);
            }
            Refresh(go);
        }

        internal static void Refresh(GameObject go)
        {
            foreach (var b in go.components.OfType<Behaviour>().ToArray())
            {
                Refresh(b);
            }
            foreach (var child in go.transform.children.ToArray())
            {
                Refresh(child.gameObject);
            }
        }

        // Awake and OnEnable when a behaviour becomes active in the hierarchy, OnDisable when it
        // stops being so.
        internal static void Refresh(Behaviour b)
        {
            bool run = b.gameObject.inScene && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
            if (run == b.running)
            {
                return;
            }
            b.running = run;
            if (!run)
            {
                Send(b, "OnDisable");
                return;
            }
            if (!b.awoken)
            {
                b.awoken = true;
                live.Add(b);
                Send(b, "Awake");
            }
            Send(b, "OnEnable");
        }

        static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                go.transform.parent?.children.Remove(go.transform);
                DestroyHierarchy(go);
            }
            else if (obj is Component component && !component.destroyed)
            {
                component.gameObject.components.Remove(component);
                Retire(component);
            }
        }

        static void DestroyHierarchy(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (var component in go.components.ToArray())
            {
                Retire(component);
            }
            foreach (var child in go.transform.children.ToArray())
            {
                DestroyHierarchy(child.gameObject);
            }
        }

        static void Retire(Component component)
        {
            component.destroyed = true;
            if (component is Behaviour b)
            {
                Refresh(b);
                if (b.awoken)
                {
                    Send(b, "OnDestroy");
                }
                live.Remove(b);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            // This stub starts and steps the coroutine even when the owner's object is inactive,
            // unlike Unity, which logs an error and does not start it.
            var routine = new Coroutine(owner, body);
            routines.Add(routine);
            Step(routine);
            return routine;
        }

        // Runs a coroutine up to its next yield: WaitForSeconds is counted in frame time, anything
        // else waits for the next frame.
        static void Step(Coroutine routine)
        {
            try
            {
                if (routine.body.MoveNext())
                {
                    routine.yieldFrame = Time.frameCount;
                    // A yielded Coroutine counts here like any other value and waits one frame,
                    // unlike Unity, where the caller resumes only after the nested coroutine has
                    // finished.
                    routine.wakeTime = routine.body.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
                    return;
                }
            }
            catch (Exception e)
            {
                LogException(e);
            }
            routines.Remove(routine);
        }

        internal static void Send(Component c, string message, params object[] args)
        {
            var key = (c.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
            {
                var types = args.Select(a => a.GetType()).ToArray();
                for (var t = c.GetType(); method == null && t != null; t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, types, null);
                }
                messages[key] = method;
            }
            try
            {
                method?.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
        }

        static void LogException(Exception e) =>
            Debug.LogError(e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim());
    }
}

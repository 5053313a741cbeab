// Stand-in for the Unity engine: the host side of it, not Unity API. The example and the tests
// use it to start an empty world, run frames on game time and feed the input the engine would.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>Every line printed (Debug.Log and the stand-ins), in order.</summary>
        public static readonly List<string> log = new List<string>();
        public static bool echo = true;
        public static bool quit;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(MonoBehaviour target, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<(Object target, float time)> destroyQueue = new List<(Object, float)>();
        static KeyCode? pendingKey;

        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static void Print(string line)
        {
            log.Add(line);
            if (echo) Console.WriteLine(line);
        }

        /// <summary>An empty world at time 0, with PlayerPrefs kept under dataPath.</summary>
        public static void Reset(string dataPath)
        {
            // Teardown may make new objects (a script's OnDisable): destroy until none is left.
            while (objects.FirstOrDefault(g => g.transform.parent is null) is GameObject g) DestroyNow(g);
            objects.Clear();
            invokes.Clear();
            routines.Clear();
            destroyQueue.Clear();
            log.Clear();
            quit = false;
            pendingKey = null;
            Time.time = Time.deltaTime = 0;
            Time.frameCount = 0;
            Application.persistentDataPath = dataPath;
            PlayerPrefs.Unload();
        }

        public static void Run(float seconds)
        {
            for (float end = Time.time + seconds - 0.001f; Time.time < end;) Step();
        }

        /// <summary>One frame: Start, Update, due invokes, coroutines, end of frame, destruction.</summary>
        public static void Step(float dt = 1f / 60f)
        {
            Time.deltaTime = dt;
            Time.time += dt;
            Time.frameCount++;
            Input.keyDown = pendingKey;
            pendingKey = null;
            foreach (var m in Behaviours().Where(m => m.isOn && !m.started))
            {
                m.started = true;
                Call(m, "Start");
            }
            foreach (var m in Behaviours().Where(m => m.isOn && m.started)) Call(m, "Update");
            Input.keyDown = null;
            foreach (var i in invokes.Where(i => i.time <= Time.time).ToArray())
            {
                invokes.Remove(i);
                if (i.target) Call(i.target, i.method);
            }
            Resume(r => !r.endOfFrame && r.frame < Time.frameCount);
            Resume(r => r.endOfFrame);
            foreach (var d in destroyQueue.Where(d => d.time <= Time.time).ToArray())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.target);
            }
        }

        static MonoBehaviour[] Behaviours() => objects.ToArray().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();

        static void Resume(Func<Coroutine, bool> due)
        {
            foreach (var r in routines.Where(due).ToArray())
                if (routines.Remove(r) && Advance(r)) routines.Add(r);
        }

        /// <summary>Runs a coroutine to its next yield; false once it has ended.</summary>
        internal static bool Advance(Coroutine r)
        {
            try
            {
                if (!r.routine.MoveNext()) return false;
            }
            catch (Exception e)
            {
                Print("exception: " + e);
                return false;
            }
            r.endOfFrame = r.routine.Current is WaitForEndOfFrame;
            r.frame = Time.frameCount;
            return true;
        }

        /// <summary>Calls a lifecycle method by name, private ones included; an exception is printed, as the engine does.</summary>
        internal static void Call(MonoBehaviour target, string method)
        {
            for (var type = target.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                var m = type.GetMethod(method, Members, null, Type.EmptyTypes, null);
                if (m == null) continue;
                try
                {
                    m.Invoke(target, null);
                }
                catch (TargetInvocationException e)
                {
                    Print("exception: " + e.InnerException);
                }
                return;
            }
        }

        /// <summary>Brings every script under the object up to date with its state in the hierarchy.</summary>
        internal static void Refresh(GameObject root)
        {
            foreach (var m in Tree(root).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray()) m.Sync();
        }

        /// <summary>The object and every object under it, parents first.</summary>
        static List<GameObject> Tree(GameObject root)
        {
            var all = new List<GameObject> { root };
            foreach (var child in root.transform.children) all.AddRange(Tree(child.gameObject));
            return all;
        }

        static void DestroyNow(Object target)
        {
            if (!target) return;
            if (target is GameObject g)
            {
                var all = Tree(g);
                foreach (var o in all) o.destroyed = true;
                foreach (var c in all.SelectMany(o => o.components).ToArray()) Finish(c);
                g.transform.parent?.children.Remove(g.transform);
                objects.RemoveAll(all.Contains);
            }
            else if (target is Component c)
            {
                Finish(c);
                c.gameObject.components.Remove(c);
            }
        }

        static void Finish(Component c)
        {
            c.destroyed = true;
            if (c is not MonoBehaviour m) return;
            m.Sync();
            if (m.awoken) Call(m, "OnDestroy");
        }

        /// <summary>A tap as the event system gives it: refused while the button is inactive in the
        /// hierarchy or not interactable, or where a raycast filter on it refuses the point.</summary>
        public static bool Click(Button button, Vector2? screenPoint = null)
        {
            if (!button || !button.gameObject.activeInHierarchy || !button.enabled || !button.interactable) return false;
            var point = screenPoint ?? (Vector2)button.transform.position;
            foreach (var filter in button.gameObject.components.OfType<ICanvasRaycastFilter>().ToArray())
                if ((filter is not Behaviour b || b.enabled) && !filter.IsRaycastLocationValid(point, null)) return false;
            button.onClick.Invoke();
            return true;
        }

        public static void PointerDown(GameObject target, Vector2 point)
        {
            Input.mousePosition = point;
            foreach (var h in target.components.OfType<IPointerDownHandler>().ToArray()) h.OnPointerDown(new PointerEventData { position = point });
        }

        public static void PointerUp(GameObject target, Vector2 point)
        {
            Input.mousePosition = point;
            foreach (var h in target.components.OfType<IPointerUpHandler>().ToArray()) h.OnPointerUp(new PointerEventData { position = point });
        }

        /// <summary>A press on the object, then a drag by delta in ten moves.</summary>
        public static void Drag(GameObject target, Vector2 delta)
        {
            Vector2 start = target.transform.position;
            PointerDown(target, start);
            for (int i = 1; i <= 10; i++)
            {
                Input.mousePosition = start + delta * (i / 10f);
                foreach (var h in target.components.OfType<IDragHandler>().ToArray()) h.OnDrag(new PointerEventData { position = Input.mousePosition });
            }
        }

        /// <summary>The key counts as pressed down during the next frame.</summary>
        public static void KeyDown(KeyCode key) => pendingKey = key;

        /// <summary>The editor's context menu: calls the method marked with this item on every live component.</summary>
        public static bool ContextMenu(string item)
        {
            bool found = false;
            foreach (var c in objects.ToArray().SelectMany(g => g.components).ToArray())
                for (var type = c.GetType(); type != typeof(Component); type = type.BaseType)
                    foreach (var m in type.GetMethods(Members).Where(m => m.GetCustomAttribute<UnityEngine.ContextMenu>()?.menuItem == item))
                    {
                        m.Invoke(c, null);
                        found = true;
                    }
            return found;
        }
    }
}

// Stand-in for Unity's player loop: the registry of live objects, the script messages found by
// name, coroutines, deferred Destroy, scene changes, the keyboard and the pointer. The host (the
// example, the tests) drives it a frame at a time, as Unity's player would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>Every frame lasts a sixtieth of a second of game time.</summary>
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> liveObjects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static readonly object pressLock = new object();
        private static int queuedPresses;
        private static bool readingConsole;

        /// <summary>Runs once a frame after the coroutines; the tween engine hangs here.</summary>
        internal static event Action afterUpdate;

        internal static bool returnPressedThisFrame;

        /// <summary>Frames run so far.</summary>
        internal static int frameCount;

        /// <summary>The pointer's screen position: outside the window until the host points somewhere.</summary>
        private static readonly Vector3 NoPointer = new Vector3(-1, -1, 0);
        internal static Vector3 pointer = NoPointer;

        /// <summary>While set, new objects are prefab assets rather than scene objects.</summary>
        internal static bool creatingAssets;

        /// <summary>Set by Application.Quit; the host stops driving frames.</summary>
        public static bool quitRequested { get; internal set; }

        /// <summary>Runs one frame: Start, Update, coroutines, tweens, LateUpdate, Destroy, scene change.</summary>
        public static void Frame()
        {
            frameCount++;
            Time.Advance();
            lock (pressLock)
            {
                returnPressedThisFrame = queuedPresses > 0;
                if (returnPressedThisFrame) queuedPresses--;
            }

            foreach (MonoBehaviour mb in Behaviours())
            {
                if (!mb.started && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    object result = Send(mb, "Start");
                    if (result is IEnumerator routine) StartCoroutine(mb, routine);
                }
            }
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.started && mb.isActiveAndEnabled) Send(mb, "Update");
            }
            foreach (Coroutine c in coroutines.ToArray()) c.Step();
            coroutines.RemoveAll(c => c.finished);
            afterUpdate?.Invoke();
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.started && mb.isActiveAndEnabled) Send(mb, "LateUpdate");
            }
            FlushDestroyed();
            SceneManager.ProcessPendingLoad();
        }

        /// <summary>Runs frames until the condition holds; false if maxFrames pass or the game quits first.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                if (quitRequested) return false;
                Frame();
            }
            return condition();
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count && !quitRequested; i++) Frame();
        }

        /// <summary>Queues one press of Return for the next frame that has none.</summary>
        public static void PressReturn()
        {
            lock (pressLock) queuedPresses++;
        }

        /// <summary>Puts the pointer at that screen position, where the player points or clicks.</summary>
        public static void PointAt(Vector3 screenPosition) => pointer = screenPosition;

        /// <summary>From now on every line typed on standard input is one press of Return.</summary>
        public static void ReadConsoleInput()
        {
            if (readingConsole) return;
            readingConsole = true;
            Thread reader = new Thread(() =>
            {
                while (Console.In.ReadLine() != null) PressReturn();
            });
            reader.IsBackground = true;
            reader.Start();
        }

        /// <summary>Destroys every object, even those kept across scenes, and resets time: a fresh start for the host.</summary>
        public static void Reset()
        {
            foreach (GameObject go in liveObjects.Where(g => g.transform.parent == null).ToArray()) DestroyNow(go);
            liveObjects.Clear();
            coroutines.Clear();
            DG.Tweening.DOTween.Clear();
            destroyQueue.Clear();
            lock (pressLock) queuedPresses = 0;
            returnPressedThisFrame = false;
            Rewired.ReInput.keyboardUsed = false;
            pointer = NoPointer;
            quitRequested = false;
            Time.Reset();
            SceneManager.Reset();
        }

        private static MonoBehaviour[] Behaviours() =>
            liveObjects.ToArray().SelectMany(go => go.components.ToArray()).OfType<MonoBehaviour>().ToArray();

        /// <summary>Calls a script message (any visibility, no arguments) if the script has one.</summary>
        internal static object Send(MonoBehaviour mb, string message)
        {
            if (mb.destroyed) return null;
            Type type = mb.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[(type, message)] = method;
            }
            if (method == null) return null;
            try
            {
                return method.Invoke(mb, null);
            }
            catch (TargetInvocationException e)
            {
                // Unity logs an exception in a script message and goes on with the next script.
                Debug.LogError(e.InnerException);
                return null;
            }
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabledSelf && !mb.destroyed && mb.gameObject.activeInHierarchy) Enable(mb);
        }

        internal static void Enable(MonoBehaviour mb)
        {
            if (mb.onEnableCalled) return;
            mb.onEnableCalled = true;
            Send(mb, "OnEnable");
        }

        internal static void Disable(MonoBehaviour mb)
        {
            if (!mb.onEnableCalled) return;
            mb.onEnableCalled = false;
            Send(mb, "OnDisable");
        }

        /// <summary>Wakes the scripts of a new hierarchy that are active.</summary>
        internal static void Activate(GameObject root)
        {
            if (!root.activeInHierarchy) return;
            foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>(false)) Wake(mb);
        }

        /// <summary>
        /// Applies a change (activation, reparenting) and sends Awake/OnEnable or OnDisable to the
        /// scripts whose object it activates or deactivates.
        /// </summary>
        internal static void ChangeHierarchy(GameObject root, Action change)
        {
            List<(MonoBehaviour, bool)> before = root.GetComponentsInChildren<MonoBehaviour>(true)
                .Select(mb => (mb, mb.gameObject.activeInHierarchy)).ToList();
            change();
            foreach ((MonoBehaviour mb, bool wasActive) in before)
            {
                bool active = mb.gameObject.activeInHierarchy;
                if (active && !wasActive) Wake(mb);
                else if (!active && wasActive)
                {
                    // Deactivating an object ends its scripts' coroutines; disabling a script does not.
                    foreach (Coroutine c in coroutines.Where(c => c.owner == mb)) c.stopped = true;
                    Disable(mb);
                }
            }
        }

        internal static bool NeedsRectTransform(Type type) =>
            typeof(EventSystems.UIBehaviour).IsAssignableFrom(type) || typeof(Canvas).IsAssignableFrom(type);

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine(owner, routine);
            coroutines.Add(c);
            c.Step();
            return c;
        }

        internal static void ScheduleDestroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !obj.destroyed && !destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        private static void FlushDestroyed()
        {
            while (destroyQueue.Count > 0)
            {
                Object obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyNow(c);
                go.transform.SetParentSilently(null);
                go.destroyed = true;
                liveObjects.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.gameObject.activeInHierarchy) Disable(mb);
                    if (mb.awoken) Send(mb, "OnDestroy");
                }
                c.destroyed = true;
                if (!(c is Transform)) c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        /// <summary>Destroys the objects of the scene that is left; those kept across scenes stay.</summary>
        internal static void UnloadScene()
        {
            foreach (GameObject go in liveObjects.Where(g => g.transform.parent == null && !g.dontDestroyOnLoad).ToArray()) DestroyNow(go);
            destroyQueue.Clear();
        }

        internal static void SendToAll(string message)
        {
            foreach (MonoBehaviour mb in Behaviours()) Send(mb, message);
        }
    }

    public class Coroutine
    {
        internal readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private object waitingOn;
        internal bool stopped;
        internal bool finished;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        /// <summary>Resumes the routine if what it waits on is over.</summary>
        internal void Step()
        {
            if (finished) return;
            if (stopped || owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                finished = true;
                return;
            }
            switch (waitingOn)
            {
                case WaitForSeconds w when Time.time < w.until:
                case Coroutine c when !c.finished:
                case AsyncOperation op when !op.isDone:
                    return;
            }
            waitingOn = null;
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    finished = true;
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                if (yielded is WaitForSeconds w) w.until = Time.time + w.seconds;
                waitingOn = yielded;
                return;
            }
            finished = true;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        internal float until;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}

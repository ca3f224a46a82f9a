// Stand-in for the Unity engine: the player loop, lifecycle messages, Invoke and coroutine scheduling (host-facing API).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameTime = 1f / 60f;

        private class Invocation
        {
            public MonoBehaviour Owner;
            public MethodInfo Method;
            public float Due;
            public float Repeat;
        }

        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<Invocation> _invokes = new List<Invocation>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<(Object obj, float due)> _destroys = new List<(Object, float)>();
        private static readonly List<MonoBehaviour> _visible = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> _starts = new List<MonoBehaviour>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();

        public static TextWriter LogWriter { get; set; } = Console.Out;

        public static IEnumerable<GameObject> AllObjects => _objects.Where(go => go.InWorld).ToArray();

        public static void SetPointer(bool down, Vector2 screenPosition) => Input.SetPointer(down, screenPosition);

        public static void KeyUp(string key) => Input.QueueKeyUp(key);

        // A prefab root is kept out of the world: no messages, lookups or scene unloads reach it.
        public static void MakePrefab(GameObject go)
        {
            go._isPrefab = true;
            foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>())
            {
                mb._onEnabled = false;
                Forget(mb);
            }
        }

        public static void Reset()
        {
            foreach (GameObject go in _objects)
            {
                go._destroyed = true;
                go._components.ForEach(c => c._destroyed = true);
            }
            _objects.Clear();
            _invokes.Clear();
            _coroutines.Clear();
            _destroys.Clear();
            _visible.Clear();
            _starts.Clear();
            Time.ResetClock();
            Physics.ResetState();
            Input.ResetState();
            SceneManager.ResetState();
            Social.ResetState();
        }

        public static void Run(float seconds)
        {
            float end = Time.realtimeSinceStartup + seconds - FrameTime / 2f;
            while (Time.realtimeSinceStartup < end)
            {
                Step();
            }
        }

        public static void Step()
        {
            Time.BeginFrame();
            Input.BeginFrame();
            RunStarts();
            while (Time.BeginFixedStep())
            {
                SendAll(LiveBehaviours(), "FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
                Time.EndFixedStep();
            }
            RunStarts();
            List<MonoBehaviour> live = LiveBehaviours();
            SendAll(live, "Update");
            RunInvokes();
            RunCoroutines();
            SendAll(live, "LateUpdate");
            GUI.LastLabel = null;
            SendAll(live, "OnGUI");
            MonoBehaviour[] visible = _visible.ToArray();
            _visible.Clear();
            foreach (MonoBehaviour mb in visible)
            {
                if (mb._onEnabled)
                {
                    Send(mb, "OnBecameVisible");
                }
            }
            RunDestroys();
            SceneManager.RunPendingLoads();
            RunDestroys();
        }

        private static void RunDestroys()
        {
            foreach (var d in _destroys.ToArray())
            {
                if (d.due <= Time.time && _destroys.Remove(d))
                {
                    DestroyNow(d.obj);
                }
            }
        }

        public static void Quit()
        {
            SendToActive("OnApplicationQuit");
            WWW.FinishInFlight();
        }

        internal static void Register(GameObject go) => _objects.Add(go);

        internal static GameObject[] Objects => _objects.ToArray();

        internal static List<MonoBehaviour> LiveBehaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in _objects.ToArray())
            {
                if (go.InWorld)
                {
                    foreach (Component c in go._components)
                    {
                        if (c is MonoBehaviour mb)
                        {
                            list.Add(mb);
                        }
                    }
                }
            }
            return list;
        }

        // Update-like messages go to started, enabled behaviours, checked again at each one's turn.
        private static void SendAll(List<MonoBehaviour> behaviours, string message)
        {
            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb._onEnabled && mb._started && !mb._destroyed)
                {
                    Send(mb, message);
                }
            }
        }

        internal static void SendToActive(string message, params object[] args)
        {
            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                if (!mb._destroyed && mb._gameObject.activeInHierarchy)
                {
                    Send(mb, message, args);
                }
            }
        }

        private static void RunStarts()
        {
            while (_starts.Count > 0)
            {
                MonoBehaviour[] due = _starts.ToArray();
                _starts.Clear();
                foreach (MonoBehaviour mb in due)
                {
                    if (mb._onEnabled && !mb._started && !mb._destroyed && mb._gameObject.activeInHierarchy)
                    {
                        mb._started = true;
                        if (Send(mb, "Start") is IEnumerator routine)
                        {
                            StartCoroutine(mb, routine);
                        }
                    }
                }
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            if (_methods.TryGetValue((type, name, argCount), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount);
            }
            return _methods[(type, name, argCount)] = found;
        }

        internal static object Send(MonoBehaviour mb, string message, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), message, args.Length);
            return m == null ? null : Call(mb, m, args);
        }

        private static object Call(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args.Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
                return null;
            }
        }

        internal static void LogException(Exception e)
        {
            LogWriter.WriteLine("[Exception] " + e);
        }

        // Brings each behaviour's Awake/OnEnable/OnDisable state in line with its object's activity.
        internal static void Refresh(GameObject go, bool hierarchy)
        {
            if (go._destroyed)
            {
                return;
            }
            foreach (Component c in go._components.ToArray())
            {
                if (c is MonoBehaviour mb && mb._gameObject == go && !mb._destroyed)
                {
                    Reconcile(mb);
                }
            }
            if (hierarchy)
            {
                foreach (Transform child in go.transform._children.ToArray())
                {
                    Refresh(child._gameObject, true);
                }
            }
        }

        private static void Reconcile(MonoBehaviour mb)
        {
            if (mb._gameObject.activeInHierarchy && !mb._awoken)
            {
                mb._awoken = true;
                Send(mb, "Awake");
            }
            bool active = !mb._destroyed && mb._gameObject.activeInHierarchy;
            if (active && mb._enabled && !mb._onEnabled)
            {
                mb._onEnabled = true;
                Send(mb, "OnEnable");
                if (!mb._started)
                {
                    _starts.Add(mb);
                }
                if (!_visible.Contains(mb))
                {
                    _visible.Add(mb);
                }
            }
            else if ((!active || !mb._enabled) && mb._onEnabled)
            {
                mb._onEnabled = false;
                Send(mb, "OnDisable");
            }
            // Unity stops coroutines on deactivation; pending Invokes still fire (only Destroy cancels them).
            if (!active)
            {
                StopCoroutines(mb);
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            _destroys.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj._destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                var all = go.GetComponentsInChildren<Transform>().Select(t => t._gameObject).ToList();
                var behaviours = all.SelectMany(g => g._components.OfType<MonoBehaviour>()).ToList();
                foreach (MonoBehaviour mb in behaviours.Where(b => b._onEnabled))
                {
                    mb._onEnabled = false;
                    Send(mb, "OnDisable");
                }
                foreach (MonoBehaviour mb in behaviours.Where(b => b._awoken))
                {
                    Send(mb, "OnDestroy");
                }
                go.transform._parent?._children.Remove(go.transform);
                go.transform._parent = null;
                foreach (GameObject g in all)
                {
                    g._destroyed = true;
                    g._components.ForEach(c => c._destroyed = true);
                    _objects.Remove(g);
                }
                behaviours.ForEach(Forget);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb._onEnabled)
                    {
                        mb._onEnabled = false;
                        Send(mb, "OnDisable");
                    }
                    if (mb._awoken)
                    {
                        Send(mb, "OnDestroy");
                    }
                    Forget(mb);
                }
                c._gameObject?._components.Remove(c);
                c._destroyed = true;
            }
            else if (!(obj is Component))
            {
                obj._destroyed = true;
            }
        }

        private static void Forget(MonoBehaviour mb)
        {
            StopCoroutines(mb);
            CancelInvokes(mb, null);
        }

        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float repeat)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, 0);
            if (m == null)
            {
                Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + name + " couldn't be called.");
                return;
            }
            _invokes.Add(new Invocation { Owner = mb, Method = m, Due = Time.time + time, Repeat = repeat });
        }

        internal static void CancelInvokes(MonoBehaviour mb, string name)
        {
            _invokes.RemoveAll(i => i.Owner == (object)mb && (name == null || i.Method.Name == name));
        }

        private static void RunInvokes()
        {
            foreach (Invocation inv in _invokes.ToArray())
            {
                if (inv.Due > Time.time || !_invokes.Contains(inv))
                {
                    continue;
                }
                if (inv.Repeat > 0f)
                {
                    inv.Due += inv.Repeat;
                }
                else
                {
                    _invokes.Remove(inv);
                }
                Call(inv.Owner, inv.Method, Array.Empty<object>());
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (!mb._gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { _owner = mb };
            co._stack.Push(routine);
            _coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine co in _coroutines.Where(c => c._owner == (object)mb).ToArray())
            {
                co._done = true;
                _coroutines.Remove(co);
            }
        }

        private static void Advance(Coroutine co)
        {
            co._frame = Time.frameCount;
            while (!co._done)
            {
                IEnumerator top = co._stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e);
                    co._done = true;
                    _coroutines.Remove(co);
                    return;
                }
                if (!moved)
                {
                    co._stack.Pop();
                    if (co._stack.Count == 0)
                    {
                        co._done = true;
                        _coroutines.Remove(co);
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction))
                {
                    co._stack.Push(nested);
                    continue;
                }
                co._wait = y;
                if (y is WaitForSeconds w)
                {
                    co._until = Time.time + w._seconds;
                }
                return;
            }
        }

        private static bool IsReady(Coroutine co)
        {
            if (co._frame >= Time.frameCount)
            {
                return false;
            }
            switch (co._wait)
            {
                case WaitForSeconds _:
                    return Time.time >= co._until;
                case CustomYieldInstruction custom:
                    return !custom.keepWaiting;
                case Coroutine other:
                    return other._done;
                case AsyncOperation op:
                    return op.isDone;
                default:
                    return true;
            }
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine co in _coroutines.ToArray())
            {
                if (!co._done && IsReady(co))
                {
                    Advance(co);
                }
            }
        }
    }
}

// Stand-in for the Unity engine: MonoBehaviour (Invoke, coroutines) and the yield instructions.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken;
        internal bool _onEnabled;
        internal bool _started;

        public void Invoke(string methodName, float time)
        {
            EngineHost.AddInvoke(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineHost.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            EngineHost.CancelInvokes(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            EngineHost.CancelInvokes(this, methodName);
        }

        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            // A method of that name that cannot be found gives a NullReferenceException here;
            // Unity logs an error instead.
            MethodInfo m = EngineHost.FindMethod(GetType(), methodName, 1) ?? EngineHost.FindMethod(GetType(), methodName, 0);
            object[] args = m.GetParameters().Length == 1 ? new[] { value } : null;
            return StartCoroutine((IEnumerator)m.Invoke(this, args));
        }

        public void StopAllCoroutines()
        {
            EngineHost.StopCoroutines(this);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _owner;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal object _wait;
        internal float _until;
        internal int _frame;
        internal bool _done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset()
        {
        }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float _until;

        public WaitForSecondsRealtime(float time)
        {
            _until = Time.realtimeSinceStartup + time;
        }

        public override bool keepWaiting => Time.realtimeSinceStartup < _until;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool _isDone;

        public bool isDone => _isDone;
        /// <summary>
        /// Progress is only 0 or 1 here; Unity reports values in between while loading.
        /// </summary>
        public float progress => _isDone ? 1f : 0f;
    }
}

/*
 * InvokeDelayed stores each method with a realtime due time and the frame it was queued in. On
 * first use it also makes a runner kept across scene loads, whose Update calls Run every frame.
 * Run fires and removes each call once it is due, but never in the frame it was queued, so a zero
 * delay still waits one frame.
 */
using System.Collections.Generic;
using UnityEngine;

public delegate void Invokable();

// Runs calls after a delay in real seconds, so they also fire while Time.timeScale is 0.
public static class Invoker
{
    private class PendingCall
    {
        public Invokable Method;
        public float DueTime;
        public int AskedFrame;
    }

    private class InvokerRunner : MonoBehaviour
    {
        private void Update()
        {
            Run();
        }
    }

    private static readonly List<PendingCall> Calls = new List<PendingCall>();
    private static InvokerRunner _runner;

    public static void InvokeDelayed(Invokable method, float delaySeconds)
    {
        if (_runner == null)
        {
            var go = new GameObject("Invoker");
            Object.DontDestroyOnLoad(go);
            _runner = go.AddComponent<InvokerRunner>();
        }
        Calls.Add(new PendingCall { Method = method, DueTime = Time.realtimeSinceStartup + delaySeconds, AskedFrame = Time.frameCount });
    }

    public static void ClearList()
    {
        Calls.Clear();
    }

    private static void Run()
    {
        // Loops over a copy so that callbacks may queue or clear calls; a failed Remove skips a
        // call that an earlier callback cleared.
        foreach (var call in Calls.ToArray())
        {
            if (call.AskedFrame == Time.frameCount || Time.realtimeSinceStartup < call.DueTime || !Calls.Remove(call))
            {
                continue;
            }
            // A call on an object destroyed meanwhile is dropped, as Unity drops its own Invoke.
            var target = call.Method.Target as Object;
            if (call.Method.Target is Object && target == null)
            {
                continue;
            }
            call.Method();
        }
    }
}

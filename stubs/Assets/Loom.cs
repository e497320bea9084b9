// Stand-in for the Loom threading helper (a common asset-store/sample script), written for this
// project: RunAsync runs work on a worker thread (counted as pending by the host), QueueOnMainThread
// queues work that the frame loop runs on the main thread, just before coroutines resume.
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

public static class Loom
{
    static readonly ConcurrentQueue<Action> s_queue = new ConcurrentQueue<Action>();

    static Loom()
    {
        Host.AddPoller(RunQueued);
        Host.AddReset(() => { Action a; while (s_queue.TryDequeue(out a)) { } });
    }

    public static void RunAsync(Action action)
    {
        Interlocked.Increment(ref Host.s_pending);
        ThreadPool.QueueUserWorkItem(_ =>
        {
            try { action(); }
            catch (Exception e) { QueueOnMainThread(() => Debug.LogException(e)); }
            finally { Interlocked.Decrement(ref Host.s_pending); }
        });
    }

    public static void QueueOnMainThread(Action action) { if (action != null) s_queue.Enqueue(action); }

    static void RunQueued()
    {
        int count = s_queue.Count;  // what was queued before this frame; later ones wait for the next
        Action a;
        for (int i = 0; i < count && s_queue.TryDequeue(out a); i++)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }
    }
}

// Stand-in for the phone's UI thread dispatcher (System.Windows.Threading) and MVVM Light's DispatcherHelper:
// one queue; BeginInvoke from any thread adds to it, the phone stand-in's UI loop runs it.
using System;
using System.Collections.Generic;
using System.Threading;

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        private static readonly Dispatcher Instance = new Dispatcher();
        private readonly Queue<Action> _queue = new Queue<Action>();

        public static Dispatcher Current { get { return Instance; } }

        public void BeginInvoke(Action action)
        {
            lock (_queue) { _queue.Enqueue(action); Monitor.PulseAll(_queue); }
        }

        public void BeginInvoke(Delegate method, params object[] args)
        {
            BeginInvoke(() => method.DynamicInvoke(args));
        }

        /// <summary>Stand-in: drops what is queued (the phone stand-in starting the app anew).</summary>
        public void Clear() { lock (_queue) _queue.Clear(); }

        /// <summary>Stand-in: runs what is queued now and what those actions queue; returns how many ran.</summary>
        public int RunPending()
        {
            int count = 0;
            while (true)
            {
                Action action;
                lock (_queue)
                {
                    if (_queue.Count == 0) return count;
                    action = _queue.Dequeue();
                }
                count++;
                try { action(); }
                catch (Exception ex)
                {
                    if (Application.Current == null || !Application.Current.RaiseUnhandledException(ex))
                        PhoneStub.Screen.Show("unhandled exception: " + ex);
                }
            }
        }

        /// <summary>Stand-in: runs the queue until nothing new arrives for quietMilliseconds (web replies come from other threads).</summary>
        public void RunUntilIdle(int quietMilliseconds = 400, int maxMilliseconds = 15000)
        {
            var start = DateTime.UtcNow;
            var lastWork = DateTime.UtcNow;
            while ((DateTime.UtcNow - start).TotalMilliseconds < maxMilliseconds)
            {
                if (RunPending() > 0) lastWork = DateTime.UtcNow;
                else if ((DateTime.UtcNow - lastWork).TotalMilliseconds >= quietMilliseconds) return;
                lock (_queue) { if (_queue.Count == 0) Monitor.Wait(_queue, 20); }
            }
        }
    }
}

namespace GalaSoft.MvvmLight.Threading
{
    public static class DispatcherHelper
    {
        /// <summary>Stand-in: the UI thread's dispatcher is the one queue the phone stand-in runs.</summary>
        public static void Initialize()
        {
        }
    }
}

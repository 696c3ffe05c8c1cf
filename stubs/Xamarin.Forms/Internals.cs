// Stand-in for Xamarin.Forms written for this project: its own main thread, alerts and device actions (stand-in only, for the screen, the launcher and the tests).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Forms.Internals
{
    /// <summary>The app's one main thread: posted work, timers, and a SynchronizationContext that resumes awaits on it.</summary>
    public static class UiLoop
    {
        const int QuietMs = 300;
        static readonly object Gate = new object();
        static readonly Queue<Action> Work = new Queue<Action>();
        static readonly List<KeyValuePair<long, Action>> Timers = new List<KeyValuePair<long, Action>>();
        static readonly Stopwatch Clock = Stopwatch.StartNew();
        static Thread _thread;
        static bool _busy;
        static long _lastWork;

        static long Now => Clock.ElapsedMilliseconds;
        public static bool IsMainThread => Thread.CurrentThread == _thread;

        public static void Start()
        {
            lock (Gate)
            {
                if (_thread != null) return;
                _thread = new Thread(() =>
                {
                    SynchronizationContext.SetSynchronizationContext(new MainContext());
                    for (;;) RunOne(long.MaxValue);
                }) { IsBackground = true, Name = "main" };
                _thread.Start();
            }
        }

        public static void Post(Action action)
        {
            if (action == null) throw new ArgumentNullException(nameof(action));
            Start();
            lock (Gate) { Work.Enqueue(action); Monitor.PulseAll(Gate); }
        }

        internal static void After(int ms, Action action)
        {
            Start();
            lock (Gate) { Timers.Add(new KeyValuePair<long, Action>(Now + ms, action)); Monitor.PulseAll(Gate); }
        }

        public static void Invoke(Action action) => Invoke<object>(() => { action(); return null; });

        public static T Invoke<T>(Func<T> func)
        {
            if (IsMainThread) return func();
            T result = default;
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() => { try { result = func(); } catch (Exception e) { error = e; } finally { done.Set(); } });
                done.Wait();
            }
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
            return result;
        }

        /// <summary>Lets ms of real time pass while the main thread processes work and timers.</summary>
        public static void RunFor(int ms)
        {
            if (!IsMainThread) { Start(); Thread.Sleep(Math.Max(0, ms)); return; }
            long end = Now + ms;
            while (Now < end) RunOne(end);
        }

        // Work the app queued on the thread pool and not yet started, such as the task that waits for the central's
        // reply (PendingWorkItemCount is not in netstandard2.0's surface; the runtimes that run the app have it).
        static readonly System.Reflection.PropertyInfo PoolPending = typeof(ThreadPool).GetProperty("PendingWorkItemCount");

        /// <summary>Blocks until the main thread has had nothing but timer ticks to do, and deviceBusy (a device the app
        /// waits for) has been false and the thread pool has had no work waiting, for ~300 ms, or maxMs passed.</summary>
        public static void WaitIdle(int maxMs, Func<bool> deviceBusy = null)
        {
            Start();
            long end = Now + maxMs, lastBusy = 0;
            while (Now < end)
            {
                if (deviceBusy?.Invoke() == true || (long)(PoolPending?.GetValue(null) ?? 0L) > 0) lastBusy = Now;
                lock (Gate)
                    if ((!_busy || IsMainThread) && Work.Count == 0 && Now - Math.Max(_lastWork, lastBusy) >= QuietMs) return;
                if (IsMainThread) RunOne(Math.Min(end, Now + 20)); else Thread.Sleep(10);
            }
        }

        // Runs one work item (first) or due timer, waiting for one until 'until'.
        static void RunOne(long until)
        {
            Action action;
            bool isWork;
            lock (Gate)
            {
                for (;;)
                {
                    if (Work.Count > 0) { action = Work.Dequeue(); isWork = true; _busy = true; _lastWork = Now; break; }
                    long now = Now;
                    int next = -1;
                    for (int i = 0; i < Timers.Count; i++) if (next < 0 || Timers[i].Key < Timers[next].Key) next = i;
                    if (next >= 0 && Timers[next].Key <= now) { action = Timers[next].Value; Timers.RemoveAt(next); isWork = false; break; }
                    long wake = Math.Min(until, next >= 0 ? Timers[next].Key : long.MaxValue);
                    if (wake <= now) return;
                    Monitor.Wait(Gate, (int)Math.Min(wake - now, 1000));
                }
            }
            try { action(); }
            catch (Exception e) { Console.Error.WriteLine("[main thread] unhandled exception: " + e); }
            finally { if (isWork) lock (Gate) { _busy = false; _lastWork = Now; } }
        }

        sealed class MainContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => UiLoop.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));
            public override SynchronizationContext CreateCopy() => this;
        }
    }

    /// <summary>An alert shown by Page.DisplayAlert, open until the user answers it.</summary>
    public sealed class PendingAlert
    {
        static readonly List<PendingAlert> OpenList = new List<PendingAlert>();
        readonly TaskCompletionSource<bool> _answer = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

        PendingAlert(string title, string message, string accept, string cancel)
        {
            Title = title; Message = message; Accept = accept; Cancel = cancel;
        }

        public string Title { get; }
        public string Message { get; }
        /// <summary>The accept button's text; null for an alert with a single (cancel) button.</summary>
        public string Accept { get; }
        public string Cancel { get; }

        /// <summary>Open alerts, oldest first (the last one is on top).</summary>
        public static IReadOnlyList<PendingAlert> Open { get { lock (OpenList) return OpenList.ToList(); } }

        internal static Task<bool> Show(string title, string message, string accept, string cancel)
        {
            var alert = new PendingAlert(title, message, accept, cancel);
            lock (OpenList) OpenList.Add(alert);
            return alert._answer.Task;
        }

        /// <summary>The user presses accept (true) or cancel (false).</summary>
        public void Answer(bool accept)
        {
            lock (OpenList) if (!OpenList.Remove(this)) return;
            _answer.TrySetResult(accept && Accept != null);
        }
    }

    /// <summary>What the app made the phone do (open a URL, vibrate...): the screen prints them.</summary>
    public static class DeviceActions
    {
        static readonly List<string> Pending = new List<string>();

        public static void Report(string action)
        {
            lock (Pending) Pending.Add(action);
        }

        /// <summary>The actions reported since the last call.</summary>
        public static IReadOnlyList<string> TakeNew()
        {
            lock (Pending) { var list = Pending.ToList(); Pending.Clear(); return list; }
        }
    }
}

// The stand-in phone (the host a phone head would be): its main thread, a queue of work with a
// SynchronizationContext on it so awaits come back to it, and the animation ticker it drives.
using System;
using System.Collections.Concurrent;
using System.Threading;
using Xamarin.Forms.Internals;

namespace Phone
{
    /// <summary>
    /// The phone's UI thread: runs posted work one item at a time and knows when it has gone quiet.
    /// </summary>
    sealed class MainThread : SynchronizationContext
    {
        readonly BlockingCollection<(Action Work, bool Tick)> queue = new BlockingCollection<(Action, bool)>();
        readonly Thread thread;
        int busy;
        int operations;
        long lastWork = Environment.TickCount64;

        /// <summary>
        /// Gets what an item threw; the thread goes on with the next one.
        /// </summary>
        public Action<Exception> Error = e => Console.WriteLine("error: " + e);

        public MainThread()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "phone main" };
            thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == thread;

        /// <summary>
        /// Async void methods begun on this thread and not yet finished.
        /// </summary>
        public int Operations => Volatile.Read(ref operations);

        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var (work, tick) in queue.GetConsumingEnumerable())
            {
                try
                {
                    work();
                }
                catch (Exception e)
                {
                    Error(e);
                }
                if (!tick)
                {
                    Interlocked.Exchange(ref lastWork, Environment.TickCount64);
                    Interlocked.Decrement(ref busy);
                }
            }
        }

        /// <summary>
        /// Queues work; a tick of the animation ticker does not count as work when waiting for quiet.
        /// </summary>
        public void Post(Action work, bool tick = false)
        {
            if (!tick)
                Interlocked.Increment(ref busy);
            queue.Add((work, tick));
        }

        public override void Post(SendOrPostCallback d, object state) => Post(() => d(state));

        public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));

        public override SynchronizationContext CreateCopy() => this;

        public override void OperationStarted() => Interlocked.Increment(ref operations);

        public override void OperationCompleted() => Interlocked.Decrement(ref operations);

        /// <summary>
        /// Runs work on this thread and waits for it; what it throws goes to Error.
        /// </summary>
        public void Invoke(Action work)
        {
            if (IsCurrent)
            {
                work();
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try
                    {
                        work();
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.Wait();
            }
        }

        /// <summary>
        /// Waits until no work has run for <paramref name="quietMs"/> and the async void methods begun since
        /// <paramref name="operationsBefore"/> have ended (or the user must answer, or nothing ran for
        /// 2 s), at most <paramref name="capMs"/>.
        /// </summary>
        public void WaitIdle(int operationsBefore, Func<bool> waitingForUser, int quietMs = 300, int capMs = 20000)
        {
            long start = Environment.TickCount64;
            while (Environment.TickCount64 - start < capMs)
            {
                Thread.Sleep(20);
                if (Volatile.Read(ref busy) > 0)
                    continue;
                long quiet = Environment.TickCount64 - Interlocked.Read(ref lastWork);
                if (quiet >= quietMs && (Operations <= operationsBefore || waitingForUser() || quiet >= 2000))
                    return;
            }
        }
    }

    /// <summary>
    /// Drives Forms animations in real time: a timer posts a signal to the main thread every 16 ms
    /// while any animation runs.
    /// </summary>
    sealed class PhoneTicker : Ticker
    {
        readonly MainThread main;
        Timer timer;
        int queued;

        public PhoneTicker(MainThread main)
        {
            this.main = main;
        }

        protected override void EnableTimer()
        {
            timer = new Timer(_ =>
            {
                if (Interlocked.Exchange(ref queued, 1) == 0)
                    main.Post(() =>
                    {
                        queued = 0;
                        SendSignals();
                    }, tick: true);
            }, null, 0, 16);
        }

        protected override void DisableTimer()
        {
            timer?.Dispose();
            timer = null;
        }
    }
}

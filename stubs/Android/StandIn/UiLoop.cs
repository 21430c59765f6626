// Stand-in for the Android main looper: one queue of work run on the thread that pumps it.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Android.StandIn
{
    /// <summary>The UI thread's queue. Work posted from any thread runs when the host pumps it.</summary>
    public class UiLoop : SynchronizationContext
    {
        readonly object gate = new object();
        readonly List<(DateTime due, long seq, Action work)> queue = new List<(DateTime, long, Action)>();
        long seq;

        public override void Post(SendOrPostCallback d, object state) => PostDelayed(() => d(state), TimeSpan.Zero);

        public override void Send(SendOrPostCallback d, object state) => d(state);

        public void PostDelayed(Action work, TimeSpan delay)
        {
            lock (gate)
            {
                queue.Add((DateTime.UtcNow + delay, seq++, work));
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>Runs the earliest item that is due; false when none is.</summary>
        public bool RunOne()
        {
            Action work = null;
            lock (gate)
            {
                var now = DateTime.UtcNow;
                int best = -1;
                for (int i = 0; i < queue.Count; i++)
                    if (queue[i].due <= now && (best < 0 || queue[i].seq < queue[best].seq)) best = i;
                if (best < 0) return false;
                work = queue[best].work;
                queue.RemoveAt(best);
            }
            work();
            return true;
        }

        /// <summary>Waits up to the given time for work to come or fall due.</summary>
        public void Wait(TimeSpan most)
        {
            lock (gate)
            {
                var wait = most;
                foreach (var item in queue)
                {
                    var left = item.due - DateTime.UtcNow;
                    if (left < wait) wait = left;
                }
                if (wait > TimeSpan.Zero) Monitor.Wait(gate, wait);
            }
        }
    }
}

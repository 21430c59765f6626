// Stand-in for Android.OS.HandlerThread: a thread that prepares its looper, then waits until told to quit.
using System.Threading;

namespace Android.OS
{
    public class HandlerThread : Java.Lang.Object
    {
        readonly Thread thread;
        readonly ManualResetEventSlim quit = new ManualResetEventSlim();

        public HandlerThread(string name)
        {
            thread = new Thread(Run) { Name = name, IsBackground = true };
        }

        public void Start() => thread.Start();

        public void Join() => thread.Join();

        public bool Quit()
        {
            quit.Set();
            return true;
        }

        protected virtual void OnLooperPrepared() { }

        public virtual void Run()
        {
            OnLooperPrepared();
            quit.Wait();
        }
    }
}

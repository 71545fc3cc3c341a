// Stand-in for Android.OS: Bundle, and the main Looper, a UI thread that runs posted work in order.
using System.Collections.Concurrent;

namespace Android.OS
{
    public class Bundle
    {
    }

    public class Looper : SynchronizationContext
    {
        private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        private readonly TaskCompletionSource stopped = new TaskCompletionSource();

        public Looper()
        {
            new Thread(Loop) { IsBackground = true }.Start();
        }

        // Faults with an exception that reaches the UI thread: it ends the loop, as it crashes the app.
        public Task Stopped => stopped.Task;

        public override void Post(SendOrPostCallback callback, object state) => queue.Add(() => callback(state));

        private void Loop()
        {
            SetSynchronizationContext(this);
            try
            {
                foreach (Action work in queue.GetConsumingEnumerable())
                {
                    work();
                }
            }
            catch (Exception exception)
            {
                stopped.SetException(exception);
            }
        }
    }
}

using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;

namespace MELRAZOUnityFoundation
{
    /// <summary>
    /// 线程工具: off the main thread and back. The main thread's SynchronizationContext (Unity's
    /// runs posts at the next frame) is remembered when Run or an HTTP request starts on it.
    /// </summary>
    public static class UnityTask
    {
        static SynchronizationContext _MainContext;

        internal static void RememberMainContext()
        {
            SynchronizationContext current = SynchronizationContext.Current;
            if (current != null) _MainContext = current;
        }

        /// <summary>Runs the action on a worker thread; what it throws is rethrown on the main
        /// thread, so Unity's console reports it.</summary>
        public static void Run(Action action)
        {
            RememberMainContext();
            Task.Run(() =>
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    ExceptionDispatchInfo info = ExceptionDispatchInfo.Capture(e);
                    RunOnMain(info.Throw);
                }
            });
        }

        /// <summary>Runs the action on the main thread at its next frame (at once, on this thread,
        /// while no main thread is known).</summary>
        public static void RunOnMain(Action action)
        {
            SynchronizationContext main = _MainContext;
            if (main == null) action();
            else main.Post(_ => action(), null);
        }
    }
}

/*
 * Queues actions from any thread under a lock and runs them, in order, in the singleton's Update.
 */
using System;
using System.Collections.Generic;

namespace HyperCasual
{
    /// <summary>
    /// どのスレッドからでも積めて、次の Update で積んだ順に実行する。
    /// </summary>
    public class MainThreadActionContainer : SingletonMonoBehaviour<MainThreadActionContainer>
    {
        readonly Queue<Action> actions = new Queue<Action>();

        public static MainThreadActionContainer CreateInstance()
        {
            return Instance;
        }

        public void AddActionOnUpdate(Action action)
        {
            lock (this.actions)
            {
                this.actions.Enqueue(action);
            }
        }

        void Update()
        {
            Action[] actionsToRun;
            // The queue is copied and cleared under the lock, then run outside it. Other threads
            // are not blocked while actions run, and an action enqueued during the run waits for
            // the next frame.
            lock (this.actions)
            {
                actionsToRun = this.actions.ToArray();
                this.actions.Clear();
            }
            foreach (var action in actionsToRun)
            {
                action();
            }
        }
    }
}

/*
 * Runs queued work one item at a time, in the order it was enqueued. Under a shared lock, each
 * Enqueue overload chains the new work onto the last task with ContinueWith. It instead starts a
 * fresh chain with Task.Run when there is no live last task or the current token has been
 * cancelled. The last task is held only by a weak reference, so once callers drop it and it is
 * collected, the next item starts a new chain. CancelQueue cancels the current chain's token, so
 * the next Enqueue begins a new chain.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Threading
{
    public class SerialQueue
    {
        private readonly object _locker = new object();

        private CancellationTokenSource cancelTokenSource;
        private CancellationToken cancellationToken;
        /// <summary>
        /// Weak, so the queue does not keep finished tasks alive. Once the target has been
        /// collected, the queue counts as empty and the next item is started directly.
        /// </summary>
        public WeakReference<Task> _lastTask { get; private set; }

        public bool IsQueueEmpty
        {
            get
            {
                lock (_locker)
                {
                    Task queueTask = null;

                    if (_lastTask != null &&
                        _lastTask.TryGetTarget(out queueTask) == true &&
                        queueTask != null)
                    {
                        // Only these states count as pending; a completed, faulted or cancelled
                        // last task leaves the queue reported as empty.
                        if (queueTask.Status == TaskStatus.Created ||
                            queueTask.Status == TaskStatus.Running ||
                            queueTask.Status == TaskStatus.WaitingForActivation ||
                            queueTask.Status == TaskStatus.WaitingToRun)
                        {
                            return false;
                        }
                    }

                    return true;
                }
            }
        }

        /// <summary>
        /// Add an action to the execution queue.
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        public Task Enqueue(Action action)
        {
            // Wraps the action as a function returning true, so it goes through the generic
            // overload's chaining.
            return Enqueue(() => { action(); return true; });
        }

        /// <summary>
        /// Add a function to the execution queue
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="function"></param>
        /// <returns></returns>
        public Task<T> Enqueue<T>(Func<T> function)
        {
            lock (_locker)
            {
                Task queueTask = null;
                Task<T> task = null;

                if (_lastTask != null &&
                    _lastTask.TryGetTarget(out queueTask) == true &&
                    cancellationToken.IsCancellationRequested == false)
                {
                    // ContinueWith gets no cancellation token and no only-on-success option, so
                    // the function runs after the previous task ends in any state, including a
                    // fault.
                    task = queueTask.ContinueWith(_ => function(), TaskContinuationOptions.ExecuteSynchronously);
                }
                else
                {
                    cancelTokenSource = new CancellationTokenSource();
                    cancellationToken = cancelTokenSource.Token;

                    // The token governs only this first task: if it is cancelled before the task
                    // starts, Task.Run's task is cancelled. Continuations chained later do not
                    // observe it.
                    task = Task.Run(function, cancellationToken);
                }

                _lastTask = new WeakReference<Task>(task);
                return task;
            }
        }

        /// <summary>
        /// Add an asynchronous method to the execution queue.
        /// </summary>
        /// <param name="asyncAction"></param>
        /// <returns></returns>
        public Task Enqueue(Func<Task> asyncAction)
        {
            lock (_locker)
            {
                Task queueTask = null;
                Task task = null;

                if (_lastTask != null &&
                    _lastTask.TryGetTarget(out queueTask) == true &&
                    cancellationToken.IsCancellationRequested == false)
                {
                    // Unwrap gives a task that completes when the async work itself finishes, so
                    // the next queued item waits for that work rather than for the call that
                    // merely started it.
                    task = queueTask.ContinueWith(_ => asyncAction(), TaskContinuationOptions.ExecuteSynchronously).Unwrap();
                }
                else
                {
                    cancelTokenSource = new CancellationTokenSource();
                    cancellationToken = cancelTokenSource.Token;

                    task = Task.Run(asyncAction, cancellationToken);
                }

                _lastTask = new WeakReference<Task>(task);
                return task;
            }
        }

        /// <summary>
        /// Add an asynchronous function to the execution queue
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="asyncFunction"></param>
        /// <returns></returns>
        public Task<T> Enqueue<T>(Func<Task<T>> asyncFunction)
        {
            lock (_locker)
            {
                Task queueTask = null;
                Task<T> task = null;

                if (_lastTask != null &&
                    _lastTask.TryGetTarget(out queueTask) == true &&
                    cancellationToken.IsCancellationRequested == false)
                {
                    task = queueTask.ContinueWith(_ => asyncFunction(), TaskContinuationOptions.ExecuteSynchronously).Unwrap();
                }
                else
                {
                    cancelTokenSource = new CancellationTokenSource();
                    cancellationToken = cancelTokenSource.Token;

                    task = Task.Run(asyncFunction, cancellationToken);
                }

                _lastTask = new WeakReference<Task>(task);
                return task;
            }
        }

        /// <summary>
        /// Cancels queue execution
        /// </summary>
        public void CancelQueue()
        {
            if (cancelTokenSource != null)
            {
                cancelTokenSource.Cancel();
            }
        }

    }
}

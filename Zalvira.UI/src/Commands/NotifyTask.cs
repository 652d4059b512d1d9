/*
 * Wraps a Task<TResult> so that bindings can observe it. WatchTask stores the task and starts a
 * watcher, whose own task is exposed as TaskCompletion. The watcher raises IsRunning at the start;
 * when the task ends, it raises Status, IsCompleted and then the properties that match the
 * outcome: cancelled, faulted or successful.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Zalvira.UI.Commands
{
    public sealed class NotifyTask<TResult> : INotifyPropertyChanged
    {
        private TResult savedResult;

        public void WatchTask(Task<TResult> task)
        {
            Task = task;
            TaskCompletion = WatchTaskAsyncPrivate(task);
        }

        /// <summary>
        /// Unlike WatchTask, this awaits the watched task itself, so a fault or cancellation is
        /// rethrown to the caller.
        /// </summary>
        public async Task WatchTaskAsync(Task<TResult> task)
        {
            WatchTask(task);
            await Task;
        }

        private async Task WatchTaskAsyncPrivate(Task task)
        {
            IsRunning = true;
            this.OnPropertyChanged(nameof(IsRunning));
            try
            {
                await task;
                // Reached only on success; a fault or cancellation rethrows from the await, skips
                // this line, and faults TaskCompletion after the finally block has run.
                savedResult = Task.Result;
            }
            finally
            {
                this.OnPropertyChanged(nameof(Status));
                this.OnPropertyChanged(nameof(IsCompleted));
                IsRunning = false;
                this.OnPropertyChanged(nameof(IsRunning));
                if (task.IsCanceled)
                {
                    this.OnPropertyChanged(nameof(IsCanceled));
                }
                else if (task.IsFaulted)
                {
                    this.OnPropertyChanged(nameof(IsFaulted));
                    this.OnPropertyChanged(nameof(Exception));
                    this.OnPropertyChanged(nameof(InnerException));
                    this.OnPropertyChanged(nameof(ErrorMessage));
                }
                else
                {
                    this.OnPropertyChanged(nameof(IsSuccessfullyCompleted));
                    this.OnPropertyChanged(nameof(Result));
                }
            }
        }

        public Task<TResult> Task { get; private set; }

        public Task TaskCompletion { get; private set; }

        /// <summary>
        /// Example: if a task that returned 5 is followed by a watched task that fails, Result
        /// still returns 5 from savedResult; with no task at all it returns default.
        /// </summary>
        public TResult Result =>
            Task == null ? default(TResult) :
            Task.Status != TaskStatus.RanToCompletion ? savedResult :
            Task.Result;

        public TaskStatus Status => Task.Status;

        public bool IsRunning { get; private set; }

        public bool IsCompleted => Task?.IsCompleted ?? false;

        public bool IsSuccessfullyCompleted => Task?.Status == TaskStatus.RanToCompletion;

        public bool IsCanceled => Task?.IsCanceled ?? false;

        public bool IsFaulted => Task?.IsFaulted ?? false;

        public AggregateException Exception => Task?.Exception;

        public Exception InnerException => Exception?.InnerException;

        public string ErrorMessage => InnerException?.Message;

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this,
                new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Replaces Task with one already completed with the result, so Result and
        /// IsSuccessfullyCompleted read it; TaskCompletion is left as it was and no PropertyChanged
        /// is raised.
        /// </summary>
        public void SetResult(TResult result)
        {
            Task = System.Threading.Tasks.Task.FromResult(result);
        }
    }
}

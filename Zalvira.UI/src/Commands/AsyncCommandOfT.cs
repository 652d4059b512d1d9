/*
 * Runs a cancellable asynchronous delegate as a bindable command and exposes each run as a
 * NotifyTask. ExecuteAsync resets the nested cancel command, puts a fresh NotifyTask in Execution,
 * starts the delegate with that command's token and awaits the watcher. CanExecute stays false
 * until that NotifyTask completes. Failures go to the static ExceptionHandler, which absorbs them
 * by returning true and otherwise lets them rethrow.
 */
using System;
using System.ComponentModel;
using Zalvira.UI;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Threading;
using Zalvira.UI.Commands;

namespace Zalvira.UI.Commands
{
    public class AsyncCommand<TResult> : IAsyncCommand<TResult>, INotifyPropertyChanged
    {
        private readonly Func<object, CancellationToken, Task<TResult>> command;
        private readonly Func<object, bool> canExecute;
        private readonly CancelAsyncCommand cancelCommand;

        /// <summary>
        /// A new NotifyTask is set here on each run and Reset clears it; every set raises
        /// PropertyChanged, even when the value is unchanged.
        /// </summary>
        private NotifyTask<TResult> _Execution;
        public NotifyTask<TResult> Execution
        {
            get { return _Execution; }
            set
            {
                _Execution = value;
                PropertyChanged?.Invoke(this,
                    new PropertyChangedEventArgs(nameof(Execution)));
            }
        }

        /// <summary>
        /// The handler is static, so one handler serves every instance with the same TResult,
        /// including the non-generic AsyncCommand through AsyncCommand&lt;object&gt;. A null
        /// handler, or any result other than true, means rethrow.
        /// </summary>
        public static Func<Exception, bool> ExceptionHandler { get; set; }

        private bool _IsRunning;
        public bool IsRunning
        {
            get { return _IsRunning; }
            set
            {
                if (value != _IsRunning)
                {
                    _IsRunning = value;
                    PropertyChanged?.Invoke(this,
                        new PropertyChangedEventArgs(nameof(IsRunning)));
                }
            }
        }

        public ICommand CancelCommand
        {
            get { return cancelCommand; }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler CanExecuteChanged;

        public AsyncCommand(Func<object, CancellationToken, Task<TResult>> command)
            : this(command, param => true)
        { }

        public AsyncCommand(Func<object, CancellationToken, Task<TResult>> command, Func<object, bool> canExecute)
        {
            if (command == null) throw new ArgumentNullException(nameof(command));
            if (canExecute == null) throw new ArgumentNullException(nameof(canExecute));

            this.command = command;
            this.canExecute = canExecute;

            cancelCommand = new CancelAsyncCommand();
        }

        public bool CanExecute(object parameter)
        {
            try
            {
                // While a run's NotifyTask is incomplete this returns false whatever the predicate
                // says, which blocks overlapping runs for callers that check it. A throwing
                // predicate yields false only if the handler absorbs the exception.
                return (Execution == null || Execution.IsCompleted) && canExecute(parameter);
            }
            catch (Exception e)
            {
                if (ExceptionHandler?.Invoke(e) != true)
                    throw;
                else
                    return false;
            }
        }

        public bool CanExecute()
        {
            return CanExecute(null);
        }

        public void Execute()
        {
            Execute(null);
        }

        public async void Execute(object parameter)
        {
            await ExecuteAsync(parameter);
        }

        public async Task ExecuteAsync(object parameter)
        {
            IsRunning = true;
            try
            {
                // This call must come before the invoke below: a source cancelled in an earlier
                // run is replaced here, so the token passed below is not already cancelled.
                cancelCommand.NotifyCommandStarting();
                Execution = new NotifyTask<TResult>();
                // If the delegate throws synchronously, the exception reaches the catch below just
                // as a faulted task would.
                Execution.WatchTask(command?.Invoke(parameter, cancelCommand.Token));
                // Raised after Execution holds the incomplete task, so listeners that re-query
                // CanExecute now get false.
                RaiseCanExecuteChange();
                // Rethrows the delegate's failure, or an OperationCanceledException if the
                // delegate ended cancelled, into the catch.
                await Execution.TaskCompletion;
            }
            catch (Exception e)
            {
                if (ExceptionHandler?.Invoke(e) != true)
                    throw;
            }
            finally
            {
                // Done whether the run succeeded, failed or was absorbed.
                cancelCommand.NotifyCommandFinished();
                RaiseCanExecuteChange();
                IsRunning = false;
            }
        }

        public Task ExecuteAsync()
        {
            return ExecuteAsync(null);
        }

        /// <summary>
        /// Clearing Execution leaves CanExecute depending on the predicate alone.
        /// </summary>
        public void Reset()
        {
            Execution = null;
            RaiseCanExecuteChange();
        }

        public void RaiseCanExecuteChange()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Returns false without running when CanExecute is false; otherwise returns true once the
        /// run ends, even if a failure was absorbed.
        /// </summary>
        public async Task<bool> TryExecuteAsync(object parameter)
        {
            if (!CanExecute(parameter))
                return false;
            await ExecuteAsync(parameter);
            return true;
        }

        public async Task<bool> TryExecuteAsync()
        {
            return await TryExecuteAsync(null);
        }

        /// <summary>
        /// Cancel command for the running run: it can execute only between NotifyCommandStarting
        /// and NotifyCommandFinished, and only until a cancel is requested.
        /// </summary>
        private sealed class CancelAsyncCommand : ICommand
        {
            private CancellationTokenSource cancellationTokenSource =
                new CancellationTokenSource();
            private bool isCommandExecuting;

            public CancellationToken Token
            {
                get { return cancellationTokenSource.Token; }
            }

            public event EventHandler CanExecuteChanged;

            private void RaiseCanExecuteChanged()
            {
                CanExecuteChanged?.Invoke(this, EventArgs.Empty);
            }

            public void NotifyCommandStarting()
            {
                isCommandExecuting = true;

                // A source is reused across runs until it has been cancelled, then swapped out; a
                // run that already holds the old token keeps it.
                if (cancellationTokenSource.IsCancellationRequested)
                {
                    cancellationTokenSource =
                        new CancellationTokenSource();
                }
                RaiseCanExecuteChanged();
            }

            public void NotifyCommandFinished()
            {
                isCommandExecuting = false;

                RaiseCanExecuteChanged();
            }

            bool ICommand.CanExecute(object parameter)
            {
                return isCommandExecuting &&
                    !cancellationTokenSource.IsCancellationRequested;
            }

            void ICommand.Execute(object parameter)
            {
                // Cancels the token the current run received; the source stays cancelled until the
                // next start replaces it, so this command disables itself.
                cancellationTokenSource.Cancel();
                RaiseCanExecuteChanged();
            }
        }
    }
}

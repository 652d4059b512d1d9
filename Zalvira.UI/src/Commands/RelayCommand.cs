/*
 * Synchronous ICommand that calls an action with the command parameter, gated by an optional
 * predicate; a null predicate makes the command always executable. The parameterless overloads and
 * Create<T> adapt other delegate shapes to Action<object>, and DisplayText is stored text with no
 * effect on execution.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace Zalvira.UI.Commands
{
    public class RelayCommand : ICommand
    {
        public static List<string> Log = new List<string>();

        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;
        private string _displayText;

        private RelayCommand()
        { }

        public RelayCommand(Action<object> execute)
            : this(execute, null) { }

        public RelayCommand(Action execute)
            : this(param => execute()) { }

        public RelayCommand(Action execute, Func<bool> canExecute)
            : this(param => execute(), param => canExecute()) { }

        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
            : this(execute, canExecute, "")
        {
        }
 
        public RelayCommand(Action<object> execute, Predicate<object> canExecute, string displayText)
        {
            // A null action is rejected here, so Execute can call it without a check; canExecute
            // may be null.
            _execute = execute ?? throw new ArgumentNullException(
                nameof(execute));
            _canExecute = canExecute;
            _displayText = displayText;
        }

        /// <summary>
        /// The cast runs on each Execute, so a parameter that cannot be cast to T throws at that
        /// point.
        /// </summary>
        public static RelayCommand Create<T>(Action<T> execute)
        {
            return new RelayCommand(param => execute((T)param));
        }

        public string DisplayText
        {
            get { return _displayText; }
            set { _displayText = value; }
        }

        [System.Diagnostics.DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            return _canExecute == null ||
                _canExecute(parameter);
        }

        public event EventHandler CanExecuteChanged;

        public void Execute()
        {
            Execute(null);
        }

        /// <summary>
        /// Does not consult CanExecute; TryExecute performs the checked call.
        /// </summary>
        public void Execute(object parameter)
        {
            _execute(parameter);
        }

        /// <summary>
        /// Example: with a predicate that rejects null, TryExecute() returns false and the action
        /// never runs.
        /// </summary>
        public bool TryExecute(object parameter)
        {
            if (!CanExecute(parameter))
                return false;
            Execute(parameter);
            return true;
        }

        public bool TryExecute()
        {
            return TryExecute(null);
        }
    }
}

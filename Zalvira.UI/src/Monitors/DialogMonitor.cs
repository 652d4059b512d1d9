using Zalvira.UI.ViewModels;

namespace Zalvira.UI.Monitors
{
    public class DialogMonitor<TResult>
    {

        /// <summary>
        /// True if the dialog was closed by the user. This allows checking if no closure has been requested
        /// yet.
        /// </summary>
        public bool WasClosed { get; private set; }
        /// <summary>
        /// True if the dialog was closed and was canceled.
        /// </summary>
        public bool WasCanceled => Result?.WasCanceled ?? false;
        /// <summary>
        /// Specifies the result of the dialog closure, or null if the dialog was not closed yet.
        /// </summary>
        public DialogResult<TResult> Result { get; private set; }

        /// <summary>
        /// Creation goes through Monitor. The handler is never removed.
        /// </summary>
        private DialogMonitor(IDialogViewModel<TResult> viewModel)
        {
            viewModel.DialogCloseRequest += (sender, e) =>
            {
                // A later close overwrites Result, so only the most recent closure is kept.
                WasClosed = true;
                Result = e;
            };
        }

        /// <summary>
        /// Monitors the dialog view model for closing, so it can be asserted in the unit test.
        /// </summary>
        public static DialogMonitor<TResult> Monitor(IDialogViewModel<TResult> viewModel)
        {
            return new DialogMonitor<TResult>(viewModel);
        }
    }
    
    /// <summary>
    /// Non-generic entry point so TResult is inferred from the view model argument.
    /// </summary>
    public class DialogMonitor
    {
        /// <summary>
        /// Monitors the dialog view model for closing, so it can be asserted in the unit test.
        /// </summary>
        public static DialogMonitor<TResult> Monitor<TResult>(IDialogViewModel<TResult> viewModel)
        {
            return DialogMonitor<TResult>.Monitor(viewModel);
        }
    }
}

using System;

namespace Zalvira.UI.ViewModels
{
    /// <summary>
    /// View model shown as a dialog. It asks the view to close through DialogCloseRequest, carrying
    /// the result.
    /// </summary>
    public abstract class DialogViewModel<TResult> : ViewModel, IDialogViewModel<TResult>
    {
        public abstract string DialogTitle { get; }

        public event EventHandler<DialogResult<TResult>> DialogCloseRequest;

        protected void OnCloseDialogRequest(bool wasCanceled, TResult value = default)
        {
            DialogCloseRequest?.Invoke(this, new DialogResult<TResult>(wasCanceled, value));
        }
    }

    /// <summary>
    /// Dialog without a result value; the closure carries only whether it was canceled.
    /// </summary>
    public abstract class DialogViewModel : DialogViewModel<object>, IDialogViewModel
    {
        /// <summary>
        /// closeDialog is passed on as WasCanceled.
        /// </summary>
        protected void OnCloseDialogRequest(bool closeDialog)
        {
            OnCloseDialogRequest(closeDialog, null);
        }
    }
}

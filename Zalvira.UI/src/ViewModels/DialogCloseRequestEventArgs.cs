using System;

namespace Zalvira.UI.ViewModels
{
    /// <summary>
    /// Simple container that brings the details about the dialog closure to the calling side of the <see cref="IDialogViewModel{TResult}"/>
    /// </summary>
    public class DialogCloseRequestEventArgs : EventArgs
    {
        /// <summary>
        /// True when dialog was closed by the user via cancellation
        /// </summary>
        public bool WasCanceled { get; }
        /// <summary>
        /// Carries only whether the close was a cancellation, with no result value.
        /// </summary>
        public DialogCloseRequestEventArgs(bool wasCanceled)
        {
            WasCanceled = wasCanceled;
        }
    }

    /// <summary>
    /// Contains the result of the dialog closure
    /// </summary>
    public class DialogResult<TValue>
    {
        /// <summary>
        /// True when dialog was closed by the user via cancellation
        /// </summary>
        public bool WasCanceled { get; }
        public TValue Value { get; }

        /// <summary>
        /// Value is stored as given, even when the dialog was canceled.
        /// </summary>
        public DialogResult(bool wasCanceled, TValue value)
        {
            WasCanceled = wasCanceled;
            Value = value;
        }
    }
}

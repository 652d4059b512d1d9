/*
 * Contract for dialog view models: a title, an asynchronous data-loading step, and an event asking
 * the host to close with a typed DialogResult. The non-generic form fixes the result type to
 * object.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Zalvira.UI.ViewModels
{
    public interface IDialogViewModel<TResult> : IViewModel, INotifyPropertyChanged, INotifyDataErrorInfo
    {
        string DialogTitle { get; }
        event EventHandler<DialogResult<TResult>> DialogCloseRequest;
        Task LoadDataAsync();
    }

    /// <summary>
    /// Dialog whose result carries no value.
    /// </summary>
    public interface IDialogViewModel : IDialogViewModel<object>
    {
    }
}

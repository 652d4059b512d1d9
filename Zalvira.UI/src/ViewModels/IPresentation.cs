/*
 * UI services that view models call: alerts and yes/no questions, action sheets, camera barcode
 * scanning, file, image and text prompts, dialog view models, navigation and a browser.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Zalvira.UI.ViewModels
{
    public interface IPresentation
    {
        Task<string> NavigateToCameraBarcodeScannerAsync(Func<string, bool> acceptBarcode);
        Task<string> ShowActionSheetAsync(string title, string cancel, string destruction,
            params string[] buttons);
        Task ShowAlertAsync(Exception ex);
        Task ShowAlertAsync(string message);
        Task ShowAlertAsync(string title, string message);
        /// <summary>
        /// Both yes/no overloads default to making No the default button; the titled overload also
        /// defaults to the Question icon.
        /// </summary>
        Task<bool> ShowAlertYesNoAsync(string message, bool yesButtonDefault = false);
        Task<bool> ShowAlertYesNoAsync(string title, string message,
            PresentationAlertIcon image = PresentationAlertIcon.Question,
            bool yesButtonDefault = false);
        List<string> ShowFileOpen(string title, string filter, bool multiselect);
        Task<bool> SaveImageDialog(byte[] imageData);
        string ShowTextboxPrompt(string title, string message, string incomingValue);
        /// <summary>
        /// The type-parameter overloads name the dialog type and pass args and return
        /// synchronously, while ShowViewModelAsync takes an existing instance and an optional
        /// owner.
        /// </summary>
        DialogResult<object> ShowViewModel<TDialogViewModel>(params object[] args)
            where TDialogViewModel : IDialogViewModel;
        DialogResult<TResult> ShowViewModel<TViewModel, TResult>(params object[] args)
            where TViewModel : IDialogViewModel<TResult>;
        Task<DialogResult<TResult>> ShowViewModelAsync<TResult>(IDialogViewModel<TResult> viewModel,
            IViewModel owner = null);
        Task NavigateToAsync(IViewModel viewModel);
        void ShowBrowser(Uri uri);
    }
}

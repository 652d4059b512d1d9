/*
 * Dialog view model for one HTML template, with its name, a command to add custom attributes and
 * an asynchronous save command.
 */
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction.Biz;

namespace Zalvira.UI.Auction.ViewModels.Settings
{
    public interface IHtmlTemplateViewModel : IDialogViewModel<HtmlTemplate>
    {
        string TemplateName { get; set; }

        RelayCommand CustomAttributeAddCommand { get; }
        AsyncCommand SaveCommand { get; }
    }
}

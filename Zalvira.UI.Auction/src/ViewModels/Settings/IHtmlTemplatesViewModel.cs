/*
 * Contract for loading a set of HTML templates asynchronously.
 */
using System.Threading.Tasks;

namespace Zalvira.UI.Auction.ViewModels.Settings
{
    public interface IHtmlTemplatesViewModel
    {
        Task LoadAsync();
    }
}

/*
 * Dialog that saves one container category through the auction service. Save sends the current
 * ContainerCategory, replaces it with the object the service returns, and closes with that object
 * as the result. Cancel closes with the canceled flag and the object as it stands.
 */
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Zalvira.UI.Auction.ViewModels.Settings
{
    public class ContainerCategoryViewModel : DialogViewModel<ContainerCategory>
    {
        private readonly IAuctionServiceClient auctionServiceClient;

        private ContainerCategoryViewModel() { }
        public ContainerCategoryViewModel(ContainerCategory containerCategory, IAuctionServiceClient auctionServiceClient)
        {
            this.ContainerCategory = containerCategory;
            this.auctionServiceClient = auctionServiceClient;
            SaveCommand = new AsyncCommand(SaveCommandExecuteAsync);
            CancelCommand = new RelayCommand(CancelCommandExecute);
        }

        public ContainerCategory ContainerCategory { get; internal set; }

        public AsyncCommand SaveCommand { get; }
        public ICommand CancelCommand { get; }

        public override string DialogTitle => "Edit Container Category";

        private async Task SaveCommandExecuteAsync()
        {
            // If the update throws, the property keeps its previous value and the dialog is not
            // asked to close.
            ContainerCategory = await auctionServiceClient.UpdateContainerCategoryAsync(ContainerCategory);
            OnCloseDialogRequest(false, ContainerCategory);
        }

        private void CancelCommandExecute(object obj) => OnCloseDialogRequest(true, ContainerCategory);
    }
}

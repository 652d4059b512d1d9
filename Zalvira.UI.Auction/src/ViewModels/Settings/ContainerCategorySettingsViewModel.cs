/*
 * Lists container categories from the auction service and lets the user add, edit, enable and
 * disable them. Loading goes from OnLoadDataAsync to RefreshContainerCategoriesAsync, which swaps
 * in the list the service returns. Add and edit open ContainerCategoryViewModel, which saves to
 * the service itself, so this view model reloads only when that dialog reports it was not
 * canceled. Toggling sends the update directly and then reloads.
 */
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Zalvira.UI.Auction.ViewModels.Settings
{
    public class ContainerCategorySettingsViewModel : ViewModel
    {
        private readonly IAuctionServiceClient auctionServiceClient;
        private readonly IPresentation presentation;

        private IReadOnlyList<ContainerCategory> _ContainerCategories;
        private ContainerCategory _SelectedContainerCategory;

        public IReadOnlyList<ContainerCategory> ContainerCategories
        {
            get => _ContainerCategories;
            set => SetProperty(ref _ContainerCategories, value);
        }

        public ContainerCategory SelectedContainerCategory
        {
            get => _SelectedContainerCategory;
            set => SetProperty(ref _SelectedContainerCategory, value);
        }

        public AsyncCommand ContainerCategoryAddCommand { get; }
        public AsyncCommand EditContainerCategory { get; }
        public AsyncCommand ToggleEnabledCommand { get; }

        public ContainerCategorySettingsViewModel(IAuctionServiceClient auctionServiceClient, IPresentation presentation)
        {
            this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
            this.presentation = presentation ?? throw new ArgumentNullException(nameof(presentation));

            ContainerCategoryAddCommand = new AsyncCommand(ContainerCategoryAddCommandExecuteAsync);
            EditContainerCategory = AsyncCommand.Create<ContainerCategory>(EditContainerCategoryAsync);
            ToggleEnabledCommand = AsyncCommand.Create<ContainerCategory>(ToggleEnabledCommandExecuteAsync);
        }

        protected override async Task OnLoadDataAsync() => await RefreshContainerCategoriesAsync();

        /// <summary>
        /// Replaces ContainerCategories as a whole, so the objects shown after a refresh are the
        /// ones the service just returned, not the earlier instances.
        /// </summary>
        private async Task RefreshContainerCategoriesAsync() => ContainerCategories = await auctionServiceClient.GetContainerCategoriesAsync(true);

        private async Task ContainerCategoryAddCommandExecuteAsync()
        {
            // A new category starts with an empty string and is persisted only if the dialog's
            // Save runs. A canceled add skips the reload.
            var containerCategory = new ContainerCategory(string.Empty);
            if (!presentation.ShowViewModel<ContainerCategoryViewModel, ContainerCategory>(containerCategory, auctionServiceClient).WasCanceled)
            {
                await RefreshContainerCategoriesAsync();
            }
        }

        private async Task EditContainerCategoryAsync(ContainerCategory containerCategory)
        {
            // The list's own instance goes to the dialog, and a reload follows only when the
            // dialog was not canceled.
            if (!presentation.ShowViewModel<ContainerCategoryViewModel, ContainerCategory>(containerCategory, auctionServiceClient).WasCanceled)
            {
                await RefreshContainerCategoriesAsync();
            }
        }

        private async Task ToggleEnabledCommandExecuteAsync(ContainerCategory containerCategory)
        {
            // The flag is flipped on the list's instance before the call. If the update throws,
            // the reload does not run and the local object keeps the flipped value.
            containerCategory.Enabled = !containerCategory.Enabled;
            await auctionServiceClient.UpdateContainerCategoryAsync(containerCategory);
            await RefreshContainerCategoriesAsync();
        }
    }
}

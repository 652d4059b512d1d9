/*
 * Lists category settings from the auction service and starts add, edit and delete actions on
 * them. Data loads through OnLoadDataAsync into RefreshAsync. Every command that runs its action
 * then reloads the whole list, replacing it with the server's copy rather than patching it
 * locally. Add and edit open CategorySettingViewModel as a dialog, passing along the service
 * client, category tree and presentation this view model holds.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Metadata.Categories;

namespace Zalvira.UI.Auction.ViewModels.Settings
{
    public class CategorySettingsViewModel : ViewModel
    {
        private readonly IAuctionServiceClient auctionServiceClient;
        private readonly IPresentation presentation;
        private readonly ICategoryTree categoryTree;
        private IReadOnlyList<CategorySetting> _CategorySettings;
        private CategorySetting _SelectedCategorySetting;

        public IReadOnlyList<CategorySetting> CategorySettings
        {
            get => _CategorySettings;
            private set => SetProperty(ref _CategorySettings, value);
        }

        public CategorySetting SelectedCategorySetting
        {
            get => _SelectedCategorySetting;
            set => SetProperty(ref _SelectedCategorySetting, value);
        }

        public Commands.AsyncCommand CategorySettingAddCommand { get; }
        public Commands.AsyncCommand CategorySettingDeleteCommand { get; }
        public Commands.AsyncCommand CategorySettingEditCommand { get; }

        public CategorySettingsViewModel(IAuctionServiceClient auctionServiceClient, IPresentation presentation, ICategoryTree categoryTree)
        {
            this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
            this.presentation = presentation ?? throw new ArgumentNullException(nameof(presentation));
            this.categoryTree = categoryTree ?? throw new ArgumentNullException(nameof(categoryTree));

            CategorySettingAddCommand = new Commands.AsyncCommand(CategorySettingAddCommandExecute);
            CategorySettingDeleteCommand = new Commands.AsyncCommand(CategorySettingDeleteCommandExecute);
            CategorySettingEditCommand = new Commands.AsyncCommand(CategorySettingEditCommandExecute);
        }

        protected override async Task OnLoadDataAsync()
        {
            await RefreshAsync();
        }

        private async Task RefreshAsync()
        {
            // The BusyHold is disposed when the fetch completes or throws.
            using (new BusyHold(this))
            {
                CategorySettings = await auctionServiceClient.GetCategorySettingsAsync(false);
            }
        }

        private async Task CategorySettingAddCommandExecute()
        {
            // The dialog's result is not read, so the list reloads whether the dialog was saved or
            // canceled.
            presentation.ShowViewModel<CategorySettingViewModel, CategorySetting>(new CategorySetting(), auctionServiceClient, categoryTree, presentation);
            await RefreshAsync();
        }

        private async Task CategorySettingDeleteCommandExecute()
        {
            // Nothing is sent unless the user answers yes. The setting deleted is whatever
            // SelectedCategorySetting holds at that moment.
            if (await presentation.ShowAlertYesNoAsync("Warning", "Are you sure you want to delete this category setting?"))
            {
                await auctionServiceClient.DeleteCategorySettingAsync(SelectedCategorySetting);
                await RefreshAsync();
            }
        }

        private async Task CategorySettingEditCommandExecute()
        {
            // The dialog builds a separate CategorySetting when it saves, so the saved values
            // appear in the list only through this refresh.
            presentation.ShowViewModel<CategorySettingViewModel, CategorySetting>(SelectedCategorySetting, auctionServiceClient, categoryTree, presentation);
            await RefreshAsync();
        }
    }
}

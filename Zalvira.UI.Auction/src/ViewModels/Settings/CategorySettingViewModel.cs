/*
 * Backs the dialog that edits one category setting: it links a category in the Neatoscanning tree
 * to a category in each other qualifying tree type, and holds a list of custom attributes. The
 * constructor builds one CategorySelectionViewModel for the Neatoscanning tree and one per other
 * qualifying category type, each moved to the category the incoming setting already points at.
 * Attribute add, edit and delete act on an in-memory collection. Nothing reaches the server until
 * Save builds a fresh CategorySetting from the current selections and closes the dialog with the
 * copy the server returns.
 */
using Zalvira.Biz.Common;
using Zalvira.UI.Auction.ViewModels.Products;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Core;
using Zalvira.WCF.Metadata.Biz;
using Zalvira.WCF.Metadata.Categories;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Zalvira.UI.Auction.ViewModels.Settings
{
    public class CategorySettingViewModel : DialogViewModel<CategorySetting>
    {
        private readonly IPresentation presentation;
        private readonly IAuctionServiceClient auctionServiceClient;
        private readonly ICategoryTree categoryTree;
        /// <summary>
        /// Save copies only the CategorySettingID from this object; every other field of the saved
        /// setting is rebuilt from the dialog's current state.
        /// </summary>
        private readonly CategorySetting originalCategorySetting;
        private CategorySelectionViewModel _NeatoscanCategorySelectionViewModel;

        private CustomAttribute _SelectedCustomAttribute;
        private ObservableCollection<CustomAttribute> _CustomAttributes;

        public CategorySelectionViewModel NeatoscanCategorySelectionViewModel
        {
            get => _NeatoscanCategorySelectionViewModel;
            private set
            {
                // When the child is cleared, the instance being replaced is passed to
                // RegisterChildViewModel with false. The getter still returns the old value at
                // this point because SetProperty has not run yet.
                if (value == null)
                {
                    RegisterChildViewModel(NeatoscanCategorySelectionViewModel, false);
                }

                SetProperty(ref _NeatoscanCategorySelectionViewModel, value);
            }
        }

        public override string DialogTitle => "Category Setting";
        public CustomAttribute SelectedCustomAttribute
        {
            get => _SelectedCustomAttribute;
            set => SetProperty(ref _SelectedCustomAttribute, value);
        }

        public ObservableCollection<CustomAttribute> CustomAttributes
        {
            get => _CustomAttributes;
            set => SetProperty(ref _CustomAttributes, value);
        }

        public IReadOnlyList<CategorySelectionViewModel> CategoryMappings { get; }
        public ICommand CustomAttributeAddCommand { get; }
        public ICommand CustomAttributeDeleteCommand { get; }
        public ICommand CustomAttributeEditCommand { get; }
        public ICommand ClearMappingCommand { get; }
        public AsyncCommand SaveCommand { get; }
        public ICommand CancelCommand { get; }

        public CategorySettingViewModel(CategorySetting categorySetting, IAuctionServiceClient auctionServiceClient, ICategoryTree categoryTree, IPresentation presentation)
        {
            originalCategorySetting = categorySetting ?? throw new ArgumentNullException(nameof(categorySetting));
            this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
            this.presentation = presentation ?? throw new ArgumentNullException(nameof(presentation));
            this.categoryTree = categoryTree ?? throw new ArgumentNullException(nameof(categoryTree));

            // Uses the same two flags as each mapping selector built below, so all selectors in
            // the dialog follow the same selection rules.
            NeatoscanCategorySelectionViewModel = new CategorySelectionViewModel(categoryTree.GetRootCategory(CategoryType.Neatoscanning))
            {
                AllowNonLeafSelections = true,
                RequireSelection = false
            };

            // The items are copied into a new collection, so adds and deletes in the dialog do not
            // change categorySetting.CustomAttributes. Only Save sends the new list.
            CustomAttributes = new ObservableCollection<CustomAttribute>(categorySetting.CustomAttributes.Value);
            ClearMappingCommand = new RelayCommand(ClearMappingCommandExecute);
            SaveCommand = new AsyncCommand(SaveCommandExecuteAsync);
            CancelCommand = new RelayCommand(CancelCommandExecute);
            CustomAttributeAddCommand = new RelayCommand(CustomAttributeAddCommandExecute);
            // The command parameter is cast directly, so binding anything other than a
            // CustomAttribute or null throws InvalidCastException when the command runs.
            CustomAttributeDeleteCommand = new RelayCommand(param => CustomAttributeDeleteCommandExecute((CustomAttribute)param));
            CustomAttributeEditCommand = new RelayCommand(param => CustomAttributeEditCommandExecute((CustomAttribute)param));

            // Pre-selects the setting's stored Neatoscanning category. If the ID is not found, no
            // navigation happens and the selector stays where its constructor left it.
            var defaultCategory = this.categoryTree.GetRootCategory(CategoryType.Neatoscanning).Find(categorySetting.ZalviraCategoryID, false);
            if (defaultCategory != null)
            {
                NeatoscanCategorySelectionViewModel.NavigateToCategory(defaultCategory, false);
            }

            // Portal mappings are offered only when the Portal app module is listed as installed
            // for the current token.
            bool sgwEnabled = auctionServiceClient.Neatoken.Info.AppModulesInstalled.Contains(AppModuleType.Portal);

            // Builds one selector per category type, skipping the two Neatoscan types, any type
            // the tree lacks, and Portal when that module is absent. For example, if the tree
            // holds Portal and one other type but Portal is not installed, the list has a single
            // entry. The selectors follow the order EnumEx.GetValues returns and are built once
            // per dialog.
            CategoryMappings =
                EnumEx.GetValues<CategoryType>()
                .Where(ct => ct != CategoryType.Neatoscanning && ct != CategoryType.NeatoscanCache)
                .Where(ct => this.categoryTree.HasCategoryType(ct))
                .Where(ct => ct != CategoryType.Portal || sgwEnabled)
                .Select(ct =>
                {
                    var rootCategory = this.categoryTree.GetRootCategory(ct);
                    var categorySelection = new CategorySelectionViewModel(rootCategory)
                    {
                        AllowNonLeafSelections = true,
                        RequireSelection = false
                    };

                    // Only the first stored mapping for a type is used. A type with no mapping, or
                    // whose ExternalCategoryID is not found under its root, keeps the selector's
                    // starting position.
                    var existingMapping = categorySetting.CategoryMappings.FirstOrDefault(cm => cm.CategoryType == ct);
                    if (existingMapping != null)
                    {
                        var category = rootCategory.Find(existingMapping.ExternalCategoryID, true);
                        if (category != null)
                        {
                            categorySelection.NavigateToCategory(category, false);
                        }
                    }

                    return categorySelection;
                })
                .ToList();
        }

        private void ClearMappingCommandExecute(object param)
        {
            // Clearing moves the selector back to the root of its own tree, looked up by that
            // selector's CategoryType.
            var categorySelectionViewModel = (CategorySelectionViewModel)param;
            categorySelectionViewModel.NavigateToCategory(categoryTree.GetRootCategory(categorySelectionViewModel.CategoryType), false);
        }

        private async Task SaveCommandExecuteAsync()
        {
            // The BusyHold is disposed when the block exits, whether the update succeeds or
            // throws.
            using (new BusyHold(this))
            {
                // Each mapping selector built in the constructor contributes one entry, so the
                // saved list holds a mapping for every selector, not only the ones the user
                // changed.
                var categorySetting = new CategorySetting
                {
                    CategorySettingID = originalCategorySetting.CategorySettingID,
                    Breadcrumb = NeatoscanCategorySelectionViewModel.SelectedCategory.Breadcrumb,
                    CustomAttributes = CustomAttributes.ToList(),
                    ZalviraCategoryID = NeatoscanCategorySelectionViewModel.SelectedCategory.CategoryID,
                    CategoryMappings = CategoryMappings
                        .Select(csvm => new CategorySettingMapping
                        {
                            CategoryType = csvm.CategoryType,
                            ExternalCategoryID = csvm.SelectedCategory.ExternalID
                        })
                        .ToList()
                };

                // The dialog closes with the object the server returns rather than the one built
                // here. If the update throws, OnCloseDialogRequest is never called.
                categorySetting = await auctionServiceClient.UpdateCategorySettingAsync(categorySetting);
                OnCloseDialogRequest(false, categorySetting);
            }
        }

        /// <summary>
        /// Cancel reports a canceled close with a null result.
        /// </summary>
        private void CancelCommandExecute() => OnCloseDialogRequest(true, null);

        private void CustomAttributeAddCommandExecute()
        {
            // A new CustomAttribute is edited in its own dialog and is added only when that dialog
            // was not canceled.
            var convertConditionResult = presentation.ShowViewModel<CustomAttributeViewModel, CustomAttribute>(new CustomAttribute());
            if (!convertConditionResult.WasCanceled)
            {
                CustomAttributes.Add(convertConditionResult.Value);
            }
        }

        private void CustomAttributeDeleteCommandExecute(CustomAttribute customAttribute) => CustomAttributes.Remove(customAttribute);
        /// <summary>
        /// The edit dialog receives the collection's own instance, and its canceled flag is
        /// discarded, so the collection keeps that same object either way.
        /// </summary>
        private void CustomAttributeEditCommandExecute(CustomAttribute customAttribute) => _ = presentation.ShowViewModel<CustomAttributeViewModel, CustomAttribute>(customAttribute).WasCanceled;
    }
}

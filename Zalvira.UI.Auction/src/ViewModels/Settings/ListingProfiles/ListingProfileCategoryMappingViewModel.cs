namespace Zalvira.UI.Auction.ViewModels.Settings.ListingProfiles
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Zalvira.UI.Auction.ViewModels.Products;
    using Zalvira.UI.Commands;
    using Zalvira.UI.ViewModels;
    using Zalvira.WCF.Auction.Biz.ListingProfiles;
    using Zalvira.WCF.Core;
    using Zalvira.WCF.Metadata.Biz;
    using Zalvira.WCF.Metadata.Categories;

    /// <summary>
    /// A View Model class used for viewing, editing and creating listing profile category mappings.
    /// </summary>
    public class ListingProfileCategoryMappingViewModel : ViewModel
    {
        private readonly ICategoryTree categoryTree;

        /// <summary>
        /// Initializes a new instance of the <see cref="ListingProfileCategoryMappingViewModel"/> class.
        /// </summary>
        public ListingProfileCategoryMappingViewModel(ICategoryTree categoryTree, IEnumerable<ListingProfileCategoryDefault> categoryDefaults)
        {
            // Only the tree is null-checked; a null categoryDefaults throws from Select rather
            // than with an ArgumentNullException.
            this.categoryTree = categoryTree ?? throw new ArgumentNullException(nameof(categoryTree));
            // One picker is created per category default, in the same order, with each picker
            // opened at that default's category.
            this.CategorySelectionViewModels = categoryDefaults.Select(cd => this.CreateCategorySelectionViewModel(cd.CategoryID)).ToObservableCollection();

            AddMappingCommand = new RelayCommand(this.AddMappingCommandExecute);
            RemoveMappingCommand = RelayCommand.Create<CategorySelectionViewModel>(RemoveMappingCommandExecute);
        }

        /// <summary>
        /// The category view models used for picking categories.
        /// </summary>
        public ObservableCollection<CategorySelectionViewModel> CategorySelectionViewModels { get; }

        /// <summary>
        /// Gets the <see cref="RelayCommand"/> used for adding new mappings.
        /// </summary>
        public RelayCommand AddMappingCommand { get; }

        /// <summary>
        /// Gets the <see cref="RelayCommand"/> used for removing category mappings.
        /// </summary>
        public RelayCommand RemoveMappingCommand { get; }

        /// <summary>
        /// Creates a <see cref="CategorySelectionViewModel"/> that uses the <see cref="ListingProfileCategoryMappingViewModel.categoryTree"/>
        /// </summary>
        private CategorySelectionViewModel CreateCategorySelectionViewModel(int? selectedCategoryID)
        {
            // Every picker starts from the same root, so all mappings choose from the same tree.
            var rootCategory = this.categoryTree.GetRootCategory();
            var vm = new CategorySelectionViewModel(rootCategory)
            {
                AllowNonLeafSelections = true
            };

            // A null ID, as passed by AddMappingCommandExecute, leaves the picker at the root with
            // nothing selected.
            if (selectedCategoryID != null)
            {
                var selectedCategory = rootCategory.Find(selectedCategoryID.Value);
                // An ID that is not in the tree is ignored, and the picker stays at the root
                // instead of failing.
                if (selectedCategory != null)
                {
                    vm.NavigateToCategory(selectedCategory);
                }
            }

            return vm;
        }

        /// <summary>
        /// Adds a new mapping to map a new category tree to a marketplace category.
        /// </summary>
        private void AddMappingCommandExecute()
        {
            this.CategorySelectionViewModels.Add(this.CreateCategorySelectionViewModel(null));
        }

        /// <summary>
        /// Removes the category mapping.
        /// </summary>
        /// <param name="viewModel">The view model containing the category mapping to remove.</param>
        private void RemoveMappingCommandExecute(CategorySelectionViewModel viewModel)
        {
            // Removing a view model that is not in the collection does nothing.
            this.CategorySelectionViewModels.Remove(viewModel);
        }
    }
}

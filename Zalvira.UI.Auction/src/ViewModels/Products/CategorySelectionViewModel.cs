/*
 * Provides a drill-down picker over a single category tree of one type. NavigateToCategory
 * rebuilds CategoryList as a breadcrumb of CategoryBrowseNode entries, from the top level down to
 * the selected category, each holding that level's sorted alternatives, plus a trailing node of
 * the selection's enabled children when it has any. Validation on ActiveCategory reads
 * RequireSelection, AllowNonLeafSelections and SelectedCategory together, and setting QueryText
 * starts a background search. Changes to SelectedCategory are reported through
 * SelectedCategoryChanged.
 */
namespace Zalvira.UI.Auction.ViewModels.Products
{
    using Models;
    using Commands;
    using MetadataBiz = Zalvira.WCF.Metadata.Biz;

    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// One level of the breadcrumb: the category chosen at that level, or none for a trailing list
    /// of children, plus the other choices at that level sorted by name.
    /// </summary>
    public class CategoryBrowseNode
    {
        public string Name => Category?.Name ?? "*";
        public string ParentName { get; }
        public List<MetadataBiz.Category> Siblings { get; }
        public MetadataBiz.Category Category { get; }

        public CategoryBrowseNode(MetadataBiz.Category category)
        {
            Category = category ?? throw new ArgumentNullException(nameof(category));
            // A missing or empty parent name falls back to the category type's name, as for
            // categories directly under the root.
            ParentName = string.IsNullOrEmpty(category.Parent?.Name) ? Category.CategoryType.ToString() : category.Parent.Name;
            // Siblings is null when the category has no parent.
            Siblings = category.Parent?.EnabledChildren.Where(c => c != category).OrderBy(c => c.Name).ToList();
        }

        /// <summary>
        /// Builds a child-list node; Category stays null, so Name reports "*".
        /// </summary>
        public CategoryBrowseNode(string parentName, IEnumerable<MetadataBiz.Category> children)
        {
            if (children == null)
                throw new ArgumentNullException(nameof(children));

            ParentName = parentName;
            Siblings = children.OrderBy(c => c.Name).ToList();
        }
    }

    public class CategorySelectionViewModel : UI.ViewModels.ViewModel
    {
        private readonly CategorySearchEngine categorySearch;

        public MetadataBiz.CategoryType CategoryType { get; }

        private bool _IsTyping;
        public bool IsTyping
        {
            get { return _IsTyping; }
            // Entering typing mode seeds the query with the current breadcrumb when the list has
            // more than one level, or clears it otherwise. ActiveCategory is reset on every set,
            // even when the value does not change.
            set
            {
                if (_IsTyping != value)
                {
                    _IsTyping = value;
                    if (IsTyping)
                    {
                        if (CategoryList.Count > 1)
                            QueryText = SelectedCategory.Breadcrumb;
                        else
                            QueryText = String.Empty;
                    }
                    NotifyPropertyChanged(nameof(IsTyping));
                }

                ActiveCategory = null;
            }
        }

        private string _QueryText;
        public string QueryText
        {
            get { return _QueryText; }
            set
            {
                SetProperty(ref _QueryText, value);
                // Each change starts a new background search, restricted to leaves unless
                // AllowNonLeafSelections is set, and hands that task to QueryResults.
                QueryResults.WatchTask(Task.Run(() => categorySearch.Search(QueryText, !AllowNonLeafSelections)));
            }
        }

        public UI.Commands.NotifyTask<List<MetadataBiz.Category>> QueryResults { get; }

        public IReadOnlyList<CategoryBrowseNode> CategoryList { get; private set; }

        private bool _RequireSelection = true;
        public bool RequireSelection
        {
            get { return _RequireSelection; }
            set
            {
                // The validation rule reads this flag, so ActiveCategory is revalidated whenever
                // it changes.
                if (SetProperty(ref _RequireSelection, value))
                    ValidateProperty(nameof(ActiveCategory));
            }
        }

        public bool AllowNonLeafSelections { get; set; }

        private MetadataBiz.Category _SelectedCategory;
        public MetadataBiz.Category SelectedCategory
        {
            get { return _SelectedCategory; }
            set
            {
                // The event is raised only when the stored value actually changes.
                if (SetProperty(ref _SelectedCategory, value))
                    SelectedCategoryChanged?.Invoke(this);
            }
        }

        private CategoryBrowseNode _ActiveCategory;
        [CustomValidation(typeof(CategorySelectionViewModel), nameof(ValidateActiveCategory))]
        public CategoryBrowseNode ActiveCategory
        {
            get { return _ActiveCategory; }
            set
            {
                // Nodes are compared by reference, so only a node taken from the current
                // CategoryList is accepted.
                if (value != null && !CategoryList.Contains(value))
                    throw new InvalidOperationException("Cannot select a category that is not in the category list");

                SetPropertyAndValidate(ref _ActiveCategory, value);
            }
        }

        /// <summary>
        /// Fails when a selection is required but the root is selected, or when leaves are required
        /// and the selection still has enabled children with no active node. For example, a
        /// non-Auction picker on a category with two enabled children and ActiveCategory null
        /// reports "Select a leaf category".
        /// </summary>
        public static ValidationResult ValidateActiveCategory(CategoryBrowseNode value, ValidationContext validationContext)
        {
            var viewModel = (CategorySelectionViewModel)validationContext.ObjectInstance;

            if (viewModel.RequireSelection && viewModel.SelectedCategory.Parent == null)
                return new ValidationResult("Select a category");

            if (!viewModel.AllowNonLeafSelections && (viewModel.SelectedCategory.EnabledChildren.Count() != 0) && (viewModel.ActiveCategory == null))
                return new ValidationResult("Select a leaf category");

            return ValidationResult.Success;
        }

        public delegate void SelectedCategoryChangedHandler(CategorySelectionViewModel viewModel);
        public event SelectedCategoryChangedHandler SelectedCategoryChanged;

        /// <summary>
        /// Only a root (parentless) category is accepted; the picker opens on it without marking
        /// anything active.
        /// </summary>
        public CategorySelectionViewModel(MetadataBiz.Category rootCategory)
        {
            if (rootCategory == null)
                throw new ArgumentNullException(nameof(rootCategory));

            if (rootCategory.Parent != null)
                throw new ArgumentException("Category cannot have a parent.", nameof(rootCategory));

            this.categorySearch = new CategorySearchEngine(rootCategory);
            this.QueryResults = new UI.Commands.NotifyTask<List<MetadataBiz.Category>>();

            this.CategoryType = rootCategory.CategoryType;
            NavigateToCategory(rootCategory, false);
        }

        public void NavigateToCategory(MetadataBiz.Category category, bool selectCategory = true)
        {
            if (category == null)
                throw new ArgumentNullException(nameof(category));

            if (category.CategoryType != this.CategoryType)
                throw new ArgumentException($"Expected {nameof(MetadataBiz.CategoryType)} {CategoryType} but got {category.CategoryType}.", nameof(category));

            var categoryList = new ObservableCollection<CategoryBrowseNode>();

            if (category.Parent == null)
            {
                // At the root, the list is a single node of the root's enabled children.
                categoryList.Add(new CategoryBrowseNode(category.CategoryType.ToString(), category.EnabledChildren));
            }
            else
            {
                categoryList.Add(new CategoryBrowseNode(category));
                // Prepends ancestor nodes until the first node is a direct child of the root. For
                // root > A > B > C, selecting C gives [C], then [B, C], then [A, B, C], plus a
                // child node if C has enabled children.
                while (categoryList.First().Category?.Parent?.Parent != null)
                    categoryList.Insert(0, new CategoryBrowseNode(categoryList.First().Category.Parent));

                if (category.EnabledChildren.Count() > 0)
                    categoryList.Add(new CategoryBrowseNode(category.Name, category.EnabledChildren));
            }

            CategoryList = categoryList;
            SelectedCategory = category;

            // The trailing child-list node becomes active only when selection is requested and a
            // non-root category has enabled children.
            if (category.EnabledChildren.Count() != 0 && selectCategory && category.Parent != null)
            {
                ActiveCategory = CategoryList.Last();
            }
            else
            {
                ActiveCategory = null;
            }

            // Revalidated here because the rule depends on the new SelectedCategory even when
            // ActiveCategory kept its value.
            ValidateProperty(nameof(ActiveCategory));

            // CategoryList's setter raises no notification, so it is reported here after the
            // rebuild.
            NotifyPropertyChanged(nameof(CategoryList));
        }
    }

    public static class CategorySelectionViewModelExtensions
    {
        /// <summary>
        /// Returns null instead of throwing when no picker has the given type.
        /// </summary>
        public static CategorySelectionViewModel FirstOrDefault(this IEnumerable<CategorySelectionViewModel> viewModels, MetadataBiz.CategoryType categoryType)
        {
            return viewModels.FirstOrDefault(vm => vm.CategoryType == categoryType);
        }
    }
}

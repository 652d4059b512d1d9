/*
 * Code-behind for a category picker that reacts to its view model rather than holding category
 * state itself. When the binding context changes, it moves its PropertyChanged subscription from
 * the old view model to the new one. When the CategoryList property changes, it finds the child of
 * wrapLayout1 bound to the active category and opens that child's popup. Selection events from
 * nodes are handed to the view model's NavigateToCategory.
 */
using System.Linq;
using Zalvira.UI.Auction.ViewModels.Products;
using Zalvira.WCF.Metadata.Biz;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvira.App.Mobile.Views.Products
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CategorySelectionView : ContentView
    {
        private CategorySelectionViewModel viewModel;

        public CategorySelectionView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Unsubscribing first stops a replaced view model from still driving this view's
            // popups.
            if (viewModel != null)
            {
                viewModel.PropertyChanged -= ViewModel_PropertyChanged;
            }
            viewModel = (CategorySelectionViewModel)BindingContext;
            if (viewModel != null)
            {
                viewModel.PropertyChanged += ViewModel_PropertyChanged;
            }
        }

        private async void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(CategorySelectionViewModel.CategoryList))
            {
                var currentView = (CategorySelectionNodeView)wrapLayout1.Children.
                    FirstOrDefault(c => c.BindingContext == viewModel.ActiveCategory);

                // If no child is bound to the active category, no popup opens.
                if (currentView != null)
                {
                    await currentView.ShowPopupAsync();
                }
            }

        }

        /// <summary>
        /// Uses the current BindingContext rather than the cached field.
        /// </summary>
        public void CategorySelectionChanged(object sender, Category selectedCategory)
        {
            ((CategorySelectionViewModel)BindingContext).NavigateToCategory(selectedCategory, true);
        }
    }
}

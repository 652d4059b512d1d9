/*
 * Builds a picking-list page entirely in code: a search bar that swaps with a selection summary, a
 * results list, a create button and a busy indicator. Every control binds by property name to the
 * view model, so renamed view model properties silently break bindings.
 */
using Zalvira.App.Mobile.Extensions;
using Zalvira.App.Mobile.Helpers;
using Zalvira.App.Mobile.Pickings;
using Zalvira.App.Mobile.Services;
using Zalvira.Proxy.Sales;
using Zalvira.UI.Auction.Controls;
using Zalvira.UI.Converters;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvira.App.Mobile.Views.Picking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomPickListPage : ContentPage
    {
        private SearchBar searchBar;

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomPickListPage" /> class.
        /// </summary>
        /// <param name="viewModel">An instance of <see cref="CustomPickListPageViewModel" />.</param>
        public CustomPickListPage(CustomPickListPageViewModel viewModel)
        {
            // Builds the controls and their bindings before any context exists; setting
            // BindingContext next passes the view model down to all of them.
            InitializeComponent();

            // The same view model instance serves as both BindingContext and ViewModel.
            this.BindingContext = this.ViewModel = viewModel;
        }

        /// <summary>
        /// Builds the page layout.
        /// </summary>
        private void InitializeComponent()
        {
            BackgroundImageSource = "background.png";

            searchBar = new SearchBar
            {
                StyleId = "searchBar",
                Margin = new Thickness(0, 10),
                VerticalOptions = LayoutOptions.Center
            };
            searchBar.SetBinding(SearchBar.TextProperty, "SearchQueryText");
            searchBar.SetBinding(SearchBar.SearchCommandProperty, "SearchCommand");
            searchBar.SetBinding(SearchBar.PlaceholderProperty, Translate("CustomPickList_Label1"));
            searchBar.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasSelectedResults", converter: new NegateBooleanConverter()));
            searchBar.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsBusy", converter: new NegateBooleanConverter()));

            var selectionSummaryLabel = new Label
            {
                FontSize = 19,
                FontAttributes = FontAttributes.Italic,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            selectionSummaryLabel.SetBinding(Label.TextProperty, "SelectionSummaryText");
            selectionSummaryLabel.SetBinding(VisualElement.IsVisibleProperty, "HasSelectedResults");

            var headerGrid = new Grid
            {
                HeightRequest = 80,
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(0)
            };
            headerGrid.Children.Add(searchBar);
            headerGrid.Children.Add(selectionSummaryLabel);

            var noResultsLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 20)
            };
            noResultsLabel.SetBinding(Label.TextProperty, Translate("CustomPickList_Label2"));
            noResultsLabel.SetBinding(VisualElement.IsVisibleProperty, "ShowNoResultsFound");

            var resultsListView = new ListView
            {
                Margin = new Thickness(0, -10, 0, 0),
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                SelectionMode = ListViewSelectionMode.None,
                ItemTemplate = new DataTemplate(LoadResultItemTemplate)
            };
            resultsListView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "Results", BindingMode.OneWay);
            resultsListView.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsBusy", converter: new NegateBooleanConverter()));

            var contentLayout = new StackLayout();
            Grid.SetRow(contentLayout, 0);
            contentLayout.Children.Add(headerGrid);
            contentLayout.Children.Add(noResultsLabel);
            contentLayout.Children.Add(resultsListView);

            var createPickListButton = new LeftImageButton
            {
                Margin = new Thickness(10),
                HeightRequest = 60
            };
            Grid.SetRow(createPickListButton, 1);
            createPickListButton.SetBinding(LeftImageButton.TextProperty, Translate("CreatePickList_ButtonText"));
            createPickListButton.SetValue(LeftImageButton.ImageProperty, "unsold.png");
            createPickListButton.SetBinding(VisualElement.IsVisibleProperty, "HasSelectedResults");
            createPickListButton.SetBinding(LeftImageButton.CommandProperty, "CreatePickListCommand");
            createPickListButton.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsBusy", converter: new NegateBooleanConverter()));

            var busyIndicator = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Color = Color.Blue
            };
            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");

            var rootGrid = new Grid();
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.Children.Add(contentLayout);
            rootGrid.Children.Add(createPickListButton);
            rootGrid.Children.Add(busyIndicator);

            Content = rootGrid;
        }

        /// <summary>
        /// Creates a binding to the localized text for the given key.
        /// </summary>
        /// <param name="key">The resource key.</param>
        /// <returns>The binding to the localized text.</returns>
        private static BindingBase Translate(string key)
        {
            // Casting to the generic interface makes ProvideValue return a BindingBase directly;
            // no service provider is passed.
            return ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = key }).ProvideValue(null);
        }
    }
}

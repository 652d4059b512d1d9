/*
 * Builds, in code, the cell template for a list of orders on a picking page. Each cell is a framed
 * card holding caption and value rows, a divider and a nested list of the order's items. Its
 * colors and text tint come from data triggers bound to the row item's IsSelected, IsSelectable
 * and HasMultipleResults values, and a touch effect sends taps to the item's
 * ToggleSelectionCommand. Caption text comes from translation bindings, while value text binds
 * directly to order properties.
 */
using Zalvira.App.Mobile.ViewModels.Picking;
using Zalvira.UI.Converters;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvira.App.Mobile.Views.Picking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomPickListPage : ContentPage
    {
        /// <summary>
        /// Only the XAML-defined content is loaded here; the order cell is built separately by
        /// CreateOrderCell.
        /// </summary>
        public CustomPickListPage()
		{
            InitializeComponent();
        }

        private ViewCell CreateOrderCell()
        {
            // The cell object itself is used as the binding source for later triggers.
            var rootViewCell = new ViewCell { StyleId = "rootViewCell" };

            // With its source fixed to the cell, this trigger reads the row item's IsSelectable
            // through the cell's BindingContext, whatever the label's own context is. When that
            // value is False, the label text turns light gray.
            var notSelectableLabelTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("BindingContext.IsSelectable", source: rootViewCell),
                Value = "False",
                Setters = { new Setter { Property = Label.TextColorProperty, Value = Color.LightGray } }
            };
            // This one style instance is shared by every caption and value label in the cell, so
            // the trigger above applies to all of them.
            var labelSelectableStyle = new Style(typeof(Label));
            labelSelectableStyle.Triggers.Add(notSelectableLabelTrigger);
            var resources = new ResourceDictionary();
            resources.Add("LableSelectableStyle", labelSelectableStyle);

            // The same light gray is used for both background and border, so an unselected card
            // shows no visible border.
            var neutralColor = Color.FromHex("#f5f5f5");
            var frame = new Frame
            {
                CornerRadius = 2,
                BackgroundColor = neutralColor,
                BorderColor = neutralColor,
                Margin = new Thickness(5),
                Padding = new Thickness(0)
            };
            // Bound without a source, this reads IsSelected from the frame's inherited binding
            // context, which is the row item. A selected card gets a yellow fill and a black
            // border.
            frame.Triggers.Add(new DataTrigger(typeof(Frame))
            {
                Binding = new Binding("IsSelected"),
                Value = "True",
                Setters =
                {
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#e8e166") },
                    new Setter { Property = Frame.BorderColorProperty, Value = Color.Black }
                }
            });
            // Cards that are not selectable are set back to the neutral look.
            frame.Triggers.Add(new DataTrigger(typeof(Frame))
            {
                Binding = new Binding("IsSelectable"),
                Value = "False",
                Setters =
                {
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = neutralColor },
                    new Setter { Property = Frame.BorderColorProperty, Value = neutralColor }
                }
            });
            // Like the label trigger, this reads through the cell. When the item reports
            // HasMultipleResults as False, the card is also set to neutral.
            frame.Triggers.Add(new DataTrigger(typeof(Frame))
            {
                Binding = new Binding("BindingContext.HasMultipleResults", source: rootViewCell),
                Value = "False",
                Setters =
                {
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = neutralColor },
                    new Setter { Property = Frame.BorderColorProperty, Value = neutralColor }
                }
            });

            var content = new StackLayout { Margin = new Thickness(5), Resources = resources };
            // Tapping anywhere on the content runs the row item's ToggleSelectionCommand.
            content.SetBinding(TouchEffect.CommandProperty, "ToggleSelectionCommand");

            // The first column is fixed at 105 units for captions, and the values take the
            // remaining width.
            var grid = new Grid
            {
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(5, 0),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(105) },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            // Each caption sits in column 0, and its value sits in column 1 of the same row.
            grid.Children.Add(CreateCaptionLabel("CustomPickList_Label3", labelSelectableStyle), 0, 0);
            grid.Children.Add(CreateValueLabel("Order.ExternalOrderID", labelSelectableStyle), 1, 0);
            grid.Children.Add(CreateCaptionLabel("CustomPickList_Label4", labelSelectableStyle), 0, 1);
            grid.Children.Add(CreateValueLabel("Order.ShippingName", labelSelectableStyle), 1, 1);
            grid.Children.Add(CreateCaptionLabel("CustomPickList_Label5", labelSelectableStyle), 0, 2);
            // The payment date passes through a converter whose name says it turns a UTC value
            // into a local date string.
            grid.Children.Add(CreateValueLabel("Order.PaymentDate", labelSelectableStyle, new UtcToLocalDateTimeStringConverter()), 1, 2);
            grid.Children.Add(CreateCaptionLabel("ShippingMethod_Label", labelSelectableStyle), 0, 3);
            var fulfillmentLabel = CreateValueLabel("Order.FulfillmentLevel", labelSelectableStyle);
            fulfillmentLabel.VerticalTextAlignment = TextAlignment.Center;
            grid.Children.Add(fulfillmentLabel, 1, 3);
            content.Children.Add(grid);

            // A one-unit, semi-transparent gray line separates the order header from its item
            // list.
            content.Children.Add(new BoxView
            {
                Margin = new Thickness(5, 1),
                BackgroundColor = Color.LightGray,
                Opacity = 0.6,
                HeightRequest = 1
            });

            // Spacing 0 keeps the item views flush, and each entry of Order.Items is rendered
            // through the CreateOrderItemView template.
            var itemsLayout = new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 0 };
            itemsLayout.SetBinding(BindableLayout.ItemsSourceProperty, "Order.Items");
            BindableLayout.SetItemTemplate(itemsLayout, new DataTemplate(CreateOrderItemView));
            content.Children.Add(itemsLayout);

            frame.Content = content;
            // The frame takes its binding context from the cell, which is what lets the frame
            // triggers above see the row item.
            rootViewCell.View = frame;
            return rootViewCell;
        }

        /// <summary>
        /// Returns a bold 16-point label whose text is the binding produced by the translation
        /// extension for the given resource key. The extension is evaluated directly in code with a
        /// null service provider.
        /// </summary>
        private static Label CreateCaptionLabel(string resourceKey, Style style)
        {
            var label = new Label { FontAttributes = FontAttributes.Bold, FontSize = 16, Style = style };
            label.SetBinding(Label.TextProperty,
                ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = resourceKey }).ProvideValue(null));
            return label;
        }

        /// <summary>
        /// Returns a 16-point label bound to a path on the row item, with an optional converter;
        /// when no converter is passed, the value is bound without conversion.
        /// </summary>
        private static Label CreateValueLabel(string path, Style style, IValueConverter converter = null)
        {
            var label = new Label { FontSize = 16, Style = style };
            label.SetBinding(Label.TextProperty, path, converter: converter);
            return label;
        }
    }
}

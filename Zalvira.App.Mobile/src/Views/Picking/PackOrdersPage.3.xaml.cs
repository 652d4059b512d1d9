/*
 * Builds, in code, the list cell for one pack order item: a ViewCell holding a rounded Frame,
 * inside it a vertical stack with a caption/value grid, a thin separator, a status row and a pack
 * button. Every visual state comes from bindings and data triggers on the row's view model, so the
 * template keeps no state of its own. The shared label style is created once per cell and passed
 * to the helper methods, which build the grid labels from a translation key or a binding path and
 * a row index.
 */
using Zalvira.UI.Auction.Controls;
using Zalvira.UI.Converters;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvira.App.Mobile.Views.Picking
{
    public partial class PackOrdersPage : Xamarin.Forms.ContentPage
    {
        private sealed partial class ck
        {
            /// <summary>
            /// Key under which the label style is stored in the cell's resource dictionary.
            /// </summary>
            private const string SelectableLabelStyleKey = "LableSelectableStyle";

            /// <summary>
            /// Default frame colour, used both for the background and for the border, so an
            /// unselected frame shows no visible outline.
            /// </summary>
            private static readonly Color PanelColor = Color.FromHex("#f5f5f5");
            private static readonly Color SelectedColor = Color.FromHex("#e8e166");

            internal object LoadDataTemplate()
            {
                // Each call returns a new cell tree. The StyleId is set only when none is present.
                ViewCell rootViewCell = new ViewCell();
                if (rootViewCell.StyleId == null)
                    rootViewCell.StyleId = "rootViewCell";

                // Labels turn grey when the item cannot be selected.
                Style selectableLabelStyle = new Style(typeof(Label));
                DataTrigger notSelectableLabelTrigger = new DataTrigger(typeof(Label));
                // Binds through the cell itself, reading IsSelectable off the cell's
                // BindingContext, so the trigger follows whatever item the cell is currently
                // showing.
                notSelectableLabelTrigger.Binding = new Binding("BindingContext.IsSelectable", source: rootViewCell);
                notSelectableLabelTrigger.Value = "False";
                notSelectableLabelTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.LightGray });
                selectableLabelStyle.Triggers.Add(notSelectableLabelTrigger);

                // The style is also assigned directly to each label below. The dictionary makes it
                // available by key to the stack's descendants.
                ResourceDictionary resources = new ResourceDictionary();
                resources.Add(SelectableLabelStyleKey, selectableLabelStyle);

                // Frame is the cell's visible card: 2-unit corners, 5-unit margin around it and no
                // padding, so the inner grid and button set their own spacing.
                Frame frame = new Frame();
                frame.SetValue(Frame.CornerRadiusProperty, 2f);
                frame.SetValue(VisualElement.BackgroundColorProperty, PanelColor);
                frame.SetValue(Frame.BorderColorProperty, PanelColor);
                frame.SetValue(View.MarginProperty, new Thickness(5.0));
                frame.SetValue(Layout.PaddingProperty, new Thickness(0.0));

                // A selected item gets a yellow background and a black border.
                DataTrigger selectedTrigger = new DataTrigger(typeof(Frame));
                selectedTrigger.Binding = new Binding("IsSelected");
                selectedTrigger.Value = "True";
                selectedTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = SelectedColor });
                selectedTrigger.Setters.Add(new Setter { Property = Frame.BorderColorProperty, Value = Color.Black });
                frame.Triggers.Add(selectedTrigger);

                // This trigger and the next set the same two properties as the selected trigger
                // back to PanelColor, for items that are not selectable or when the list holds
                // only one result.
                DataTrigger notSelectableTrigger = new DataTrigger(typeof(Frame));
                notSelectableTrigger.Binding = new Binding("IsSelectable");
                notSelectableTrigger.Value = "False";
                notSelectableTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = PanelColor });
                notSelectableTrigger.Setters.Add(new Setter { Property = Frame.BorderColorProperty, Value = PanelColor });
                frame.Triggers.Add(notSelectableTrigger);

                DataTrigger singleResultTrigger = new DataTrigger(typeof(Frame));
                // Like the label trigger, this one reads HasMultipleResults off the cell's
                // BindingContext.
                singleResultTrigger.Binding = new Binding("BindingContext.HasMultipleResults", source: rootViewCell);
                singleResultTrigger.Value = "False";
                singleResultTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = PanelColor });
                singleResultTrigger.Setters.Add(new Setter { Property = Frame.BorderColorProperty, Value = PanelColor });
                frame.Triggers.Add(singleResultTrigger);

                StackLayout stackLayout1 = new StackLayout();
                stackLayout1.SetValue(StackLayout.OrientationProperty, StackOrientation.Vertical);
                // A tap anywhere on the stack runs the item's ToggleSelectionCommand through the
                // toolkit's touch effect.
                stackLayout1.SetBinding(TouchEffect.CommandProperty, new Binding("ToggleSelectionCommand"));
                stackLayout1.Resources = resources;

                Grid grid = new Grid();
                grid.SetValue(View.VerticalOptionsProperty, LayoutOptions.Start);
                grid.SetValue(View.MarginProperty, new Thickness(5.0, 0.0));
                // The first column is fixed at 105 units for captions and the second takes the
                // remaining width. Each of the four rows sizes to its content, one row per field.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(105) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                // Each pair puts a translated caption in column 0 and the bound value in column 1
                // of the same row index (0 to 3).
                grid.Children.Add(CreateCaptionLabel("Title_Label", 0, selectableLabelStyle));
                grid.Children.Add(CreateValueLabel("PackOrderItem.Product.Title", 0, selectableLabelStyle));
                grid.Children.Add(CreateCaptionLabel("OrderItemID_Label", 1, selectableLabelStyle));
                grid.Children.Add(CreateValueLabel("PackOrderItem.ExternalOrderItemID", 1, selectableLabelStyle));
                grid.Children.Add(CreateCaptionLabel("OrderItemID_Label", 2, selectableLabelStyle));
                grid.Children.Add(CreateValueLabel("PackOrderItem.OrderID", 2, selectableLabelStyle));
                grid.Children.Add(CreateCaptionLabel("Shipper_Label", 3, selectableLabelStyle));
                grid.Children.Add(CreateValueLabel("PackOrderItem.Shipper", 3, selectableLabelStyle));
                stackLayout1.Children.Add(grid);

                // Separator line: a 1-unit-high light grey box at 60% opacity, inset 5 units
                // horizontally.
                BoxView boxView = new BoxView();
                boxView.SetValue(View.MarginProperty, new Thickness(5.0, 1.0));
                boxView.SetValue(VisualElement.BackgroundColorProperty, Color.LightGray);
                boxView.SetValue(VisualElement.OpacityProperty, 0.6);
                boxView.SetValue(VisualElement.HeightRequestProperty, 1.0);
                stackLayout1.Children.Add(boxView);

                StackLayout stackLayout2 = new StackLayout();
                stackLayout2.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);

                Image image = new Image();
                image.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Start);
                image.SetValue(VisualElement.WidthRequestProperty, 30.0);
                image.SetValue(VisualElement.HeightRequestProperty, 30.0);
                // The status icon is a fixed image file and is not bound to the item.
                image.SetValue(Image.SourceProperty, ImageSource.FromFile("orderitem_status_paid.png"));
                image.SetValue(View.MarginProperty, new Thickness(5.0, 0.0, 10.0, 5.0));
                stackLayout2.Children.Add(image);

                // Price is bold and truncated at the tail when it does not fit. It uses the shared
                // style, so it also greys out when the item is not selectable.
                Label priceLabel = new Label();
                priceLabel.SetBinding(Label.TextProperty, new Binding("PackOrderItem.SalePrice"));
                priceLabel.SetValue(Label.FontAttributesProperty, FontAttributes.Bold);
                priceLabel.SetValue(Label.FontSizeProperty, 16.0);
                priceLabel.SetValue(View.HorizontalOptionsProperty, LayoutOptions.End);
                priceLabel.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
                priceLabel.SetValue(Label.LineBreakModeProperty, LineBreakMode.TailTruncation);
                priceLabel.Style = selectableLabelStyle;
                stackLayout2.Children.Add(priceLabel);

                Label packedLabel = new Label();
                // The red packed message takes its text from a translation key. It shows only
                // while PackedMessageVisible is true.
                packedLabel.SetBinding(Label.TextProperty, Translate("PackOrdersPage_Label2"));
                packedLabel.SetValue(Label.FontAttributesProperty, FontAttributes.Bold);
                packedLabel.SetValue(Label.FontSizeProperty, 20.0);
                packedLabel.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
                packedLabel.SetValue(Label.TextColorProperty, Color.Red);
                packedLabel.SetValue(View.MarginProperty, new Thickness(15.0, 0.0, 0.0, 0.0));
                packedLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("PackedMessageVisible"));
                stackLayout2.Children.Add(packedLabel);
                stackLayout1.Children.Add(stackLayout2);

                // The pack button is shown while PackOrderItemVisible is true and runs
                // PackItemCommand when tapped.
                LeftImageButton leftImageButton = new LeftImageButton();
                leftImageButton.SetValue(View.MarginProperty, new Thickness(10.0));
                leftImageButton.SetBinding(LeftImageButton.TextProperty, Translate("PackOrdersPage_Label3"));
                leftImageButton.SetValue(VisualElement.HeightRequestProperty, 50.0);
                leftImageButton.SetValue(LeftImageButton.ImageProperty, "picking.png");
                leftImageButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("PackOrderItemVisible"));
                leftImageButton.SetBinding(LeftImageButton.CommandProperty, new Binding("PackItemCommand"));
                // The negating converter disables the button while IsBusy is true and enables it
                // otherwise.
                leftImageButton.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsBusy", converter: new NegateBooleanConverter()));
                stackLayout1.Children.Add(leftImageButton);

                // The stack becomes the frame's content, and the frame becomes the cell's view.
                frame.SetValue(ContentView.ContentProperty, stackLayout1);
                rootViewCell.View = frame;
                return rootViewCell;
            }

            /// <summary>
            /// Creates the binding that TranslateExtension provides for the key. It calls the
            /// extension through its generic markup interface with no service provider, as there is
            /// no XAML parse context here.
            /// </summary>
            private static BindingBase Translate(string key)
            {
                return ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = key }).ProvideValue(null);
            }

            /// <summary>
            /// Builds a bold 16-point caption in column 0 at the given row. Its text is bound
            /// through Translate, so the key must exist in the translation source.
            /// </summary>
            private static Label CreateCaptionLabel(string translationKey, int row, Style style)
            {
                Label label = new Label();
                label.SetValue(Grid.ColumnProperty, 0);
                label.SetValue(Grid.RowProperty, row);
                label.SetBinding(Label.TextProperty, Translate(translationKey));
                label.SetValue(Label.FontAttributesProperty, FontAttributes.Bold);
                label.SetValue(Label.FontSizeProperty, 16.0);
                label.Style = style;
                return label;
            }

            /// <summary>
            /// Builds a regular-weight 16-point label in column 1 at the given row, bound to a path
            /// on the item, for example "PackOrderItem.Shipper" in row 3.
            /// </summary>
            private static Label CreateValueLabel(string path, int row, Style style)
            {
                Label label = new Label();
                label.SetValue(Grid.ColumnProperty, 1);
                label.SetValue(Grid.RowProperty, row);
                label.SetBinding(Label.TextProperty, new Binding(path));
                label.SetValue(Label.FontSizeProperty, 16.0);
                label.Style = style;
                return label;
            }
        }
    }
}

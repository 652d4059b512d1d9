/*
 * Renders PickerEx as an Android EditText that never shows the keyboard and instead opens a
 * Xamarin.Forms action sheet listing the items. Focus or touch opens the sheet. The chosen label
 * is matched back to an item by its display text and written to SelectedItem, and that property
 * change then refreshes the text. Display text comes from the item itself for strings, or
 * otherwise from the property named by ItemDisplayMember.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Zalvira.UI.Controls;
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms.Platform.Android;

namespace Zalvira.App.Mobile.Android.ViewRenderers
{
    public class PickerExRenderer : ViewRenderer<PickerEx, global::Android.Widget.EditText>
    {
        /// <summary>
        /// Focus and touch can both fire for one tap; this flag lets only one sheet open at a time.
        /// </summary>
        private bool isDisplayingActionSheet = false;

        public PickerExRenderer(Context context)
            : base(context)
        {
            
        }

        protected override void OnElementChanged(ElementChangedEventArgs<PickerEx> e)
        {
            base.OnElementChanged(e);

            // Only the first attached element is set up; a replaced element keeps the existing
            // control unchanged.
            if (e.OldElement != null || Element == null)
                return;

            if (Control == null)
            {
                SetNativeControl(new EditText(Context));
                // The field only opens the sheet, so the soft keyboard is suppressed on focus.
                Control.ShowSoftInputOnFocus = false;
                Control.FocusChange += Control_FocusChange;

                if (Element.SelectedItem != null)
                    Control.Text = GetItemDisplay(Element.SelectedItem);

                else
                    Control.Text = "";
            }
        }

        private async void Control_FocusChange(object sender, global::Android.Views.View.FocusChangeEventArgs e)
        {
            // Losing focus does nothing; the ClearFocus in DisplayActionSheetAsync raises this
            // with HasFocus false.
            if (!e.HasFocus) { return; }

            if (Element.IsEnabled)
            {
                Utility.DismissKeyboard();
                await DisplayActionSheetAsync();
            }

        }

        private async Task DisplayActionSheetAsync()
        {
            if (isDisplayingActionSheet) { return; }

            // Clearing focus lets a later tap focus the field again and reopen the sheet.
            Control.ClearFocus();

            isDisplayingActionSheet = true;

            try
            {
                // The sheet is shown by the page that contains the element.
                var parent = VisualTreeHelper.GetParent<Xamarin.Forms.Page>(Element);
                var items = Element.ItemsSource.Cast<object>().Select(x =>
                {
                    var itemDisplay = GetItemDisplay(x);

                    // Items with null or empty display text are listed as "(Select an option)", a
                    // label that maps back to an item only if one literally has that text.
                    if (string.IsNullOrEmpty(itemDisplay))
                        return "(Select an option)";
                    else
                        return itemDisplay;
                }).ToArray();

                var result = await parent.DisplayActionSheet(Element.Title, "Cancel", null, items);

                if (result != "Cancel")
                {
                    // The first item whose display text equals the chosen label wins, so duplicate
                    // labels always resolve to the earliest item.
                    Element.SelectedItem = Element.ItemsSource.Cast<object>().FirstOrDefault(x => GetItemDisplay(x) == result);
                }
            }
            finally
            {
                // Resetting in finally lets the sheet open again even if showing it or the
                // selection throws.
                isDisplayingActionSheet = false;
            }
        }

        private string GetItemDisplay(object item)
        {
            if (item == null)
                throw new ArgumentNullException(nameof(item));

            // A string is its own display text.
            if (item is string)
                return item.ToString();

            if (!string.IsNullOrEmpty(Element.ItemDisplayMember))
            {
                PropertyInfo property = item.GetType().GetProperty(Element.ItemDisplayMember);

                // The cast throws InvalidCastException if the named property is not a string.
                if (property != null)
                    return (string)property.GetValue(item);
            }

            // Reached for non-string items when ItemDisplayMember is empty or names no property on
            // the item's type.
            throw new InvalidOperationException("ItemDisplayMember must be set to a valid property name.");
        }


        public override bool OnTouchEvent(MotionEvent e)
        {
            if (Element.IsEnabled)
            {
                // Started without awaiting; the guard flag makes this a no-op if focus has already
                // opened the sheet.
                Task ignore = DisplayActionSheetAsync();
            }
            return base.OnTouchEvent(e);
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            
            // Keeps the text in step with SelectedItem, whether the sheet or a binding changed it;
            // null clears the text.
            if (e.PropertyName == "SelectedItem")
            {
                if (Element.SelectedItem != null)
                    Control.Text = GetItemDisplay(Element.SelectedItem);

                else
                    Control.Text = "";
            }
        }

    }
}

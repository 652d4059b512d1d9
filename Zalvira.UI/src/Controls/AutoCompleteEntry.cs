/*
 * Extends the Xamarin.Forms text entry with ItemsSource, a bindable list of strings held in the
 * bindable property system; nothing in this class reads the list.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace Zalvira.UI.Controls
{
    public class AutoCompleteEntry : Entry
    {
        public IList<string> ItemsSource
        {
            get => (IList<string>)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
            nameof(ItemsSource),
            typeof(IList<string>),
            typeof(ImageWithLongPressGesture));
    }
}

/*
 * Adds a bindable string property, ItemDisplayMember, to the Xamarin.Forms picker; it defaults to
 * null and nothing in this class reads it.
 */
using Xamarin.Forms;

namespace Zalvira.UI.Controls
{
    public class PickerEx : Picker
    {
        public static readonly BindableProperty ItemDisplayMemberProperty = BindableProperty.Create(
            nameof(ItemDisplayMember),
            typeof(string),
            typeof(PickerEx));

        public string ItemDisplayMember
        {
            get => (string)GetValue(ItemDisplayMemberProperty);
            set => SetValue(ItemDisplayMemberProperty, value);
        }
    }
}

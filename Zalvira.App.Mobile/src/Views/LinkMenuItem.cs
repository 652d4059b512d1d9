using System;
using Xamarin.Forms;

namespace Zalvira.App.Mobile.Views
{
    /// <summary>
    /// A menu entry that opens a new page of TargetType bound to ViewModel, as the detail page or
    /// modally.
    /// </summary>
    public class LinkMenuItem : MenuItemBase
    {
        public LinkMenuItem(string title, ImageSource iconImageSource, Type targetType, object viewModel, bool displayModally = false)
            : base(title, iconImageSource)
        {
            TargetType = targetType ?? throw new ArgumentNullException(nameof(targetType));
            ViewModel = viewModel;
            DisplayModally = displayModally;
        }

        public Type TargetType { get; }

        public object ViewModel { get; }

        public bool DisplayModally { get; }
    }
}

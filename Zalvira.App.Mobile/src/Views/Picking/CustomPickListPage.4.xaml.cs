/*
 * Holds the custom pick list page's list view handlers for item selection and item taps; each
 * returns without reading its arguments or changing state.
 */
using Zalvira.Biz.Barcodes;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Zalvira.BusinessObjects;
using MoreLinq;

namespace Zalvira.App.Mobile.Views.Picking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomPickListPage : ContentPage
    {
        void listView_ItemSelected(System.Object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Tapped items are ignored; the explicit return ends the handler at once.
        /// </summary>
        void listView_ItemTapped(System.Object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            return;
        }
    }
}

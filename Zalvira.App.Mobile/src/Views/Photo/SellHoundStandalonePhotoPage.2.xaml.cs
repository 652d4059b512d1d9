/*
 * Holds the code-behind for a Xamarin.Forms page whose XAML is compiled at build time; this part's
 * constructor just loads that markup.
 */
using Zalvira.App.Mobile.Services;
using Zalvira.App.Mobile.ViewModels;
using Zalvira.Biz.Barcodes;
using Zalvira.SellHound.Entities;
using Zalvira.UI.Controls;
using Zalvira.UI.Shipping.ViewModels;
using Zalvira.UI.Shipping.Views;
using Zalvira.Shipping.Entities;
using Zalvira.UI.Controls.UnitSettings;
using Zalvira.App.Mobile.Utilities;
using Zalvira.App.Mobile.Services.Interfaces;
using MivoTec;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvira.App.Mobile.Views.Photo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SellHoundStandalonePhotoPage : ContentPage
    {
        public SellHoundStandalonePhotoPage()
        {
            // InitializeComponent builds the controls declared in the XAML, so named elements are
            // null until it has run.
            InitializeComponent();
        }
    }
}

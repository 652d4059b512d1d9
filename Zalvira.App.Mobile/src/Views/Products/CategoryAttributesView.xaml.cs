/*
 * When an entry gains focus, scrolls the enclosing ScrollView so the entry's StackLayout sits at
 * the top. For multi-select attribute entries, it then replaces typing with a multi-select dialog
 * and writes the choices back.
 */
using Zalvira.UI;
using Zalvira.UI.Auction.ViewModels.Products.CategoryAttributes;
using Zalvira.UI.Controls;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvira.App.Mobile.Views.Products {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CategoryAttributesView : ContentView {
		public CategoryAttributesView() {
			InitializeComponent();
		}

		public async void Entry_Focused(object sender, FocusEventArgs e) {

			var scrollView = this.GetParent<ScrollView>();

			if (scrollView != null) {
				var stackLayout = (sender as Element).GetParent<StackLayout>();

				if (stackLayout != null) {
					await scrollView.ScrollToAsync(stackLayout, ScrollToPosition.Start, false);
				}
			}

			if (sender is Entry entry && entry.BindingContext is EditableMultiSelectAttributeViewModel vm) {
				// Drops focus so the entry only triggers the dialog.
				entry.Unfocus();

				var dialog = Xamarin.Forms.DependencyService.Get<IMessage>();
				var options = vm.FilteredOptions.Result.Select(x => (x.Name, x.IsSelected)).ToList();
				var result = await dialog.ShowAlertMultiSelectAsync(vm.Name, options);

				// Results map back by position: result i updates option i, and Item2 is its new
				// selection state.
				for (int i = 0; i < result.Count; i++) {
					vm.FilteredOptions.Result[i].IsSelected = result[i].Item2;
				}
			}
		}
	}
}

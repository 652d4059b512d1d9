/*
 * One option in the editable multi-select attribute: a fixed name plus an IsSelected flag whose
 * changes raise PropertyChanged, which the owning editor listens to.
 */
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction.Biz;

namespace Zalvira.UI.Auction.ViewModels.Products.CategoryAttributes
{
    public class EditableMultiSelectAttributeValueViewModel : ViewModel
    {
        public EditableMultiSelectAttributeValueViewModel(string name)
        {
            this.Name = name;
        }

        public string Name { get; }

        private bool _IsSelected;
        public bool IsSelected
        {
            get { return this._IsSelected; }
            set { this.SetProperty(ref this._IsSelected, value); }
        }
    }
}

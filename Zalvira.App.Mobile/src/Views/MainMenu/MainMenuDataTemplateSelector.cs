/*
 * Chooses the template for a menu row by item type. Link items get LinkTemplate and switch items
 * get SwitchTemplate. A null item gets no template, and any other item type throws, naming that
 * type.
 */
using System;
using Xamarin.Forms;

namespace Zalvira.App.Mobile.Views.MainMenu
{
    public class MainMenuDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate LinkTemplate { get; set; }
        public DataTemplate SwitchTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item == null)
                return null;

            if (item is LinkMenuItem)
                return LinkTemplate;
            else if (item is SwitchMenuItem)
                return SwitchTemplate;

            throw new Exception(string.Format("Could not handle item of type {0}", item.GetType()));
        }
    }
}

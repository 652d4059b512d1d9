/*
 * Walks up the element tree, starting with the element itself, and returns the first element of
 * type T, or null once it passes the root.
 */
using Xamarin.Forms;

namespace Zalvira.UI.Controls
{
    public static class VisualTreeHelper
    {
        public static T GetParent<T>(this Element element) where T : Element
        {
            if (element is T)
            {
                return element as T;
            }
            else if (element.Parent != null)
            {
                return element.Parent.GetParent<T>();
            }

            return null;
        }
    }
}

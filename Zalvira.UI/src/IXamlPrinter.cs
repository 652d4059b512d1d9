/*
 * Prints a XAML template bound to dataContext to a named queue, tray and feature, with a string
 * callback for queue selection.
 */
using System;
using System.Threading.Tasks;

namespace Zalvira.UI
{
    public interface IXamlPrinter
    {
        Task PrintAsync(string xamlTemplate, object dataContext,
            string printQueueName, string printTray,
            string printFeature, Action<string> handleNewPrintQueueSelection);
    }
}

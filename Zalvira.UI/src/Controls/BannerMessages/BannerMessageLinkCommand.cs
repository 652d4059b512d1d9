/*
 * Pairs a link caption with an AsyncCommand built from the given async delegate, so a banner can
 * show the text and run the action.
 */
using Zalvira.UI.Commands;

using System;
using System.Threading.Tasks;

namespace Zalvira.UI.Controls.BannerMessages
{
    public class BannerMessageLinkCommand
    {
        public BannerMessageLinkCommand(string text, Func<Task> execute)
        {
            Text = text;
            Command = new AsyncCommand(execute);
        }

        public string Text { get; }

        public AsyncCommand Command { get; }
    }
}

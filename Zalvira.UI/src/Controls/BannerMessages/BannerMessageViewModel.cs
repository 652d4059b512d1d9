/*
 * Immutable view model for one banner: it maps the icon kind to a WPF pack resource path, wires a
 * close command back to its owner's removal handler, and copies the link commands into a list.
 */
using Zalvira.UI.Commands;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Zalvira.UI.Controls.BannerMessages
{
    public class BannerMessageViewModel
    {
        public BannerMessageViewModel(string tag, BannerMessageIcon icon, string message, Action<BannerMessageViewModel> removeBannerMessageHandler, params BannerMessageLinkCommand[] linkCommands)
        {
            Tag = tag;
            Icon = icon;
            Message = message;

            // The icon path is fixed at construction; any icon value not listed below, such as an
            // undefined integer cast to the enum, throws here, so no instance exists without a
            // path.
            switch (Icon)
            {
                case BannerMessageIcon.Success:
                    IconPath = "/Zalvira.WPF.Auction;component/Resources/success.png";
                    break;
                case BannerMessageIcon.Info:
                    IconPath = "/Zalvira.WPF.Auction;component/Resources/info.png";
                    break;
                case BannerMessageIcon.Warning:
                    IconPath = "/Zalvira.WPF.Auction;component/Resources/warning.png";
                    break;
                case BannerMessageIcon.Error:
                    IconPath = "/Zalvira.WPF.Auction;component/Resources/error.png";
                    break;
                default:
                    throw new Exception($"Unhandled {nameof(BannerMessageIcon)} value '{Icon}'.");
            }

            // The lambda passes this very instance, so the owner removes exactly this banner
            // object even when another banner has the same text or tag.
            CloseCommand = new RelayCommand(() => removeBannerMessageHandler(this));

            LinkCommands = linkCommands.ToList();
        }

        public string Tag { get; }

        public BannerMessageIcon Icon { get; }

        public string IconPath { get; }

        public string Message { get; }

        public RelayCommand CloseCommand { get; }

        public IReadOnlyList<BannerMessageLinkCommand> LinkCommands { get; }
    }
}

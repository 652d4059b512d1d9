/*
 * Owns the list of shown banners: PushMessage appends a new banner wired to remove itself when
 * closed, and ClearMessage and ClearMessages drop banners by tag or all at once; Messages exposes
 * the same list through a read-only interface.
 */
using Zalvira.Biz.Common;
using System.Linq;

namespace Zalvira.UI.Controls.BannerMessages
{
    public class BannerMessagesViewModel
    {
        private readonly NotifyCollection<BannerMessageViewModel> messages;

        public BannerMessagesViewModel()
        {
            this.messages = new NotifyCollection<BannerMessageViewModel>();
        }

        public IReadOnlyNotifyCollection<BannerMessageViewModel> Messages => this.messages;

        public void PushMessage(string tag, BannerMessageIcon icon, string message, params BannerMessageLinkCommand[] linkCommands)
        {
            this.messages.Add(new BannerMessageViewModel(tag, icon, message, this.RemoveBannerMessageHandler, linkCommands));
        }

        private void RemoveBannerMessageHandler(BannerMessageViewModel bannerMessage)
        {
            this.messages.Remove(bannerMessage);
        }

        public void ClearMessages()
        {
            this.messages.Clear();
        }

        public void ClearMessage(string tag)
        {
            // Tags are not checked for uniqueness on push, so if two banners share a tag
            // SingleOrDefault throws InvalidOperationException; an unknown tag does nothing.
            BannerMessageViewModel messageToClear = this.messages.SingleOrDefault(x => x.Tag == tag);
            if (messageToClear != null)
            {
                this.messages.Remove(messageToClear);
            }
        }
    }
}

using Zalvira.WCF.Core;

namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// UPS Mail Innovations carrier account settings.
    /// </summary>
    public class MailInnovationShippingCredential : Poco
    {
        public MailInnovationShippingCredential() : base(true) { }
    }
}

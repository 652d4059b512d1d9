using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.DirectLink
{
    /// <summary>
    /// Passed with every DirectLink call; the client builds it itself, no sign-in is involved.
    /// </summary>
    [DataContract]
    public class DirectLinkToken
    {
    }
}

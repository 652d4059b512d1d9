/*
 * Pairs an AuthenticateOrder with a CreateWithThirdParty flag so both travel together as one
 * data-contract payload.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Zalvira.WCF.Warehouse;

namespace Zalvira.WCF.Auction.Biz
{
    public class AuthenticateOrderPayload
    {
        [DataMember]
        public AuthenticateOrder AuthOrder { get; set; }

        [DataMember]
        public bool CreateWithThirdParty { get; set; }
    }
}

/*
 * Wraps a list of user name strings; the list stays null until it is assigned.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz
{
    public class UserContainer :
        Core.Poco
    {
        public UserContainer()
            : base(true)
        {
        }

        [DataMember] public List<String> UserList { get; set; }
    }
}

/*
 * Defines a serializable user whose display name is built from its name fields, plus a plain
 * payload that pairs a username with building IDs.
 */
using MivoTec.Common;
using MivoTec.Common.Enumerators;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz
{
    public class User :
        Core.Poco
    {
        [DataMember] public long UserID { get; set; }
        [DataMember] public string UserName { get; set; }
        [DataMember] public string FirstName { get; set; }
        [DataMember] public string LastName { get; set; }

        public User()
            : base(true)
        {
        }

        public string DisplayName
        {
            get
            {
                // Falls back to UserName only when both name parts are empty.
                if (Core.Serialization.IsNullOrEmpty(FirstName) && Core.Serialization.IsNullOrEmpty(LastName))
                    { return UserName; }
                else
                    {
                        // A null part joins as an empty string and Trim removes the leftover
                        // space, e.g. "Ann" with no last name gives "Ann".
                        return (FirstName + " " + LastName).Trim();
                    }
            }
        }
    }

    public class UserAssignedBuildingsPayload
    {
        public string Username { get; set; }
        public List<int> AssignedBuildingIDs { get; set; }
    }
}

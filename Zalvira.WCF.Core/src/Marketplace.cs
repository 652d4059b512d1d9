/*
 * Describes one seller account on a marketplace: owning user, type, sandbox flag, enabled state,
 * credentials, tokens and endpoint. Only members marked DataMember travel under the data contract,
 * so the credential, token, Identifier and EndPoint values are left out of WCF messages.
 */
using MivoTec.Common;

using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Zalvira.WCF.Core
{
    [Serializable]
    [DataContract()]
    public class Marketplace : Poco
    {
        [DataMember()]
        public string UserName { get; set; }

        public string MarketplaceUsername { get; set; }

        public string MarketplacePassword { get; set; }

        [DataMember()]
        public bool? Enabled { get; set; }

        /// <summary>
        /// Read-only view of Enabled where null counts as disabled.
        /// </summary>
        public bool isEnabled
        {
            get
            {
                if (Enabled.HasValue)
                {
                    return Enabled.Value;
                }
                else
                {
                    return false;
                }
            }
        }

        public string MarketplaceToken1 { get; set; }

        public string MarketplaceToken2 { get; set; }

        public string MarketplaceToken3 { get; set; }

        public string Identifier { get; set; }

        /// <summary>
        /// Matched by the Get and Find extensions in ExtensionMethods.
        /// </summary>
        [DataMember()]
        public MarketplaceTypes MarketplaceType { get; set; }

        [DataMember()]
        public bool IsSandbox { get; set; }

        [DataMember()]
        public DateTime? OrderDate { get; set; }

        public string EndPoint { get; set; }

        public Marketplace() : base(true)
        {
            // parameterless constructor for serialization/deserialization
            // this constructor is set because this object defines enough structure to support binding and validation
        }
    }

}

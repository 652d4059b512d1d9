/*
 * Maps one marketplace attribute name, scoped by a MarketplaceTypes value, to up to three local
 * attribute names: primary, secondary and tertiary. Every property is a [DataMember] whose setter
 * goes through SetProperty. Unlike Attribute, the getters return strings exactly as stored, null
 * included, and there are no ShouldSerialize methods.
 */
using MivoTec.Common;
using Zalvira.WCF.Core;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Metadata.Biz
{
    public class AttributeMapping : Poco
    {
        #region Fields and data members

        /// <summary>
        /// A plain int, so an unassigned mapping id reads as 0.
        /// </summary>
        private int _AttributeMappingId;
        private MarketplaceTypes _MarketplaceType;
        private string _MarketplaceAttributeName;
        private string _MappedAttributeName;
        /// <summary>
        /// The secondary and tertiary names have no null fallback and may be left unset.
        /// </summary>
        private string _MappedSecondaryAttributeName;
        private string _MappedTertiaryAttributeName;

        public AttributeMapping() : base(true)
        {
        }

        [DataMember]
        public int AttributeMappingId
        {
            get { return _AttributeMappingId; }
            set { SetProperty(ref _AttributeMappingId, value); }
        }

        [DataMember]
        public MarketplaceTypes MarketplaceType
        {
            get { return _MarketplaceType; }
            set { SetProperty(ref _MarketplaceType, value); }
        }

        [DataMember]
        public string MarketplaceAttributeName
        {
            get { return _MarketplaceAttributeName; }
            set { SetProperty(ref _MarketplaceAttributeName, value); }
        }

        [DataMember]
        public string MappedAttributeName
        {
            get { return _MappedAttributeName; }
            set { SetProperty(ref _MappedAttributeName, value); }
        }

        [DataMember]
        public string MappedSecondaryAttributeName
        {
            get { return _MappedSecondaryAttributeName; }
            set { SetProperty(ref _MappedSecondaryAttributeName, value); }
        }

        [DataMember]
        public string MappedTertiaryAttributeName
        {
            get { return _MappedTertiaryAttributeName; }
            set { SetProperty(ref _MappedTertiaryAttributeName, value); }
        }
        #endregion
    }
}

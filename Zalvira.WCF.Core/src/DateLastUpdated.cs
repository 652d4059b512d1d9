/*
 * Holds one string-typed timestamp entry, a type label and its value, whose setters route through
 * Poco's SetProperty with the property name. ShippingTemplateLastUpdated picks the entry whose
 * type is shippingProfileLastUpdated.
 */
using MivoTec.Common;

using System.Runtime.Serialization;

namespace Zalvira.WCF.Core
{
    public class DateLastUpdated : Poco
    {
        /// <summary>
        /// Public backing fields; assigning them directly bypasses SetProperty.
        /// </summary>
        public string _DateLastUpdatedType;

        public string _DateLastUpdatedValue;

        public DateLastUpdated() : base(true)
        {
        }

        [DataMember()]
        public string DateLastUpdatedType
        {
            get
            {
                return _DateLastUpdatedType;
            }
            set
            {
                this.SetProperty<string>(ref _DateLastUpdatedType, value, nameof(DateLastUpdatedType));
            }
        }

        [DataMember()]
        public string DateLastUpdatedValue
        {
            get
            {
                return _DateLastUpdatedValue;
            }
            set
            {
                this.SetProperty<string>(ref _DateLastUpdatedValue, value, nameof(DateLastUpdatedValue));
            }
        }
    }
}

/*
 * Pairs a product with the listing error messages produced for it, as a serializable,
 * change-notifying result. The product is mandatory: the full constructor and the setter reject
 * null, and reading Product before anything has set it, as after the parameterless constructor,
 * throws InvalidOperationException.
 */
using Zalvira.WCF.Core;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz
{
    public class ListProductResult : Poco
    {
        public ListProductResult() : base(true) { }
        /// <summary>
        /// Both arguments are required here, although the ErrorMessages setter itself accepts null.
        /// </summary>
        public ListProductResult(Product product, List<ListingErrorMessage> errorMessages) : base(true)
        {
            this.Product = product ?? throw new ArgumentNullException(nameof(product));
            this.ErrorMessages = errorMessages ?? throw new ArgumentNullException(nameof(errorMessages));
        }

        Product _Product;
        [DataMember]
        public Product Product
        {
            get
            {
                if (_Product == null)
                    throw new InvalidOperationException("Product cannot be null.");

                return _Product;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException(nameof(value));

                SetProperty(ref _Product, value);
            }
        }

        List<ListingErrorMessage> _ErrorMessages;
        [DataMember]
        public List<ListingErrorMessage> ErrorMessages
        {
            get
            {
                // Unlike Product, a null list is stored and handed back as is.
                return _ErrorMessages;
            }
            set
            {
                SetProperty(ref _ErrorMessages, value);
            }
        }
    }
}

namespace MivoTec.Common.Payment
{
    /// <summary>
    /// Days a payment service allows a buyer to pay after the sale; AuctionTypes hands them to
    /// PaymentExtensionAttribute.
    /// </summary>
    public static class PaymentServiceType
    {
        public const int EbayAuction = 4;
        public const int Shopgoodwill = 5;
    }
}

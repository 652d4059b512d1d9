namespace MivoTec.Common
{
    /// <summary>
    /// List of available shipping carriers
    /// </summary>
    public enum ShippingCarrier
    {
        /// <summary>
        /// FedEx
        /// </summary>
        FedEx,

        /// <summary>
        /// UPS
        /// </summary>
        UPS,

        /// <summary>
        /// Endicia
        /// </summary>
        Endicia
    }
}

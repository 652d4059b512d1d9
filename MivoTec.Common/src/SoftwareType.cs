namespace MivoTec.Common
{
    /// <summary>
    /// The software service that is being controlled
    /// </summary>
    public enum SoftwareType
    {
        /// <summary>
        /// Belrifen Inventory Management
        /// </summary>
        NIM = 1,

        /// <summary>
        /// Belrifen Auction Management
        /// </summary>
        Auction = 2
    }
}

namespace Zalvira.WCF.Core
{
    /// <summary>
    /// Extra data the server fills into the Neatoken when authenticating.
    /// </summary>
    public enum NeatokenOptions
    {
        /// <summary>
        /// Fill NeatokenData.EnabledMarketplaceTypes (read by IsMarketEnabled).
        /// </summary>
        IncludeActiveMarkets,
        /// <summary>
        /// Fill NeatokenData.DateLastUpdated (read by ShippingTemplateLastUpdated).
        /// </summary>
        IncludeDateLastUpdatedInfo
    }
}

namespace Zalvira.WCF.Shipping.Biz
{
    /// <summary>
    /// defines the different carriers
    /// </summary>
    public enum CarrierType
    {
        /// <summary>
        /// Carrier values are numbered from zero in declaration order, and GetLastEndOfDay receives
        /// one as its carrier parameter. Inserting or reordering members changes the number behind
        /// an existing name for any client or store that keeps the number.
        /// </summary>
        FedEx,
        UPS,
        Endicia,
        MailInnovations,
        PitneyBowes
    }

    public enum ScanType
    {
        Barcode,
        Manual
    }

    /// <summary>
    /// defines the different carrier endorsment types
    /// </summary>
    public enum EndorsmentType
    {
        /// <summary>
        /// The underscores are part of the names, so they show up as written wherever these values
        /// are turned into strings. None is the last member and is not the default value zero.
        /// </summary>
        Address_Service_Requested,
        Change_Service_Requested,
        Forwarding_Service_Requested,
        Return_Service_Requested,
        None
    }

    /// <summary>
    /// SoftwareType starts at 1, so a default or uninitialized value of zero matches neither NIM
    /// nor Auction.
    /// </summary>
    public enum SoftwareType
    {
        /// <summary>
        /// NIM software type
        /// </summary>
        NIM = 1,

        /// <summary>
        /// Auction Tools software type
        /// </summary>
        Auction = 2,
    }
}

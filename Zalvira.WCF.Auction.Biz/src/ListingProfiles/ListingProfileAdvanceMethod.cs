namespace Zalvira.WCF.Auction.Biz.ListingProfiles
{
    /// <summary>
    /// Action to perform on the next iteration step with the profile when triggered.
    /// </summary>
    public enum ListingProfileAdvanceMethod
    {
        /// <summary>
        /// NextStep is 0 and is the default when no method is set.
        /// </summary>
        NextStep, RepeatLastStep, RestartToFirstStep,
        None
    }
}

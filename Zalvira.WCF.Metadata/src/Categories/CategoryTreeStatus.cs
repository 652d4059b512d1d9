namespace Zalvira.WCF.Metadata.Categories
{
    public enum CategoryTreeStatus
    {
        /// <summary>
        /// Not loaded; a failed load returns here so it can be tried again.
        /// </summary>
        New,
        Loading,
        Loaded
    }
}

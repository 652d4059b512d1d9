namespace Zalvira.WCF.Metadata.Biz
{
    /// <summary>
    /// How an attribute's values are chosen.
    /// </summary>
    public enum SelectionModeCodeType
    {
        /// <summary>
        /// Only the suggested values may be chosen.
        /// </summary>
        SelectionOnly,
        Selection = SelectionOnly,
        /// <summary>
        /// Any text, the suggested values being hints.
        /// </summary>
        FreeText,
    }
}

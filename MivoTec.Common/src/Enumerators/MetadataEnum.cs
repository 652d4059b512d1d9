namespace MivoTec.Common.Enumerators
{
    /// <summary>
    /// Types of metadata available for updating
    /// </summary>
    public enum MetadataEnum
    {
        /// <summary>
        /// Implicit values from 0 in this order; reordering changes the stored values.
        /// </summary>
        Author,
        Binding,
        Edition,
        Genre,
        Publisher,
        PublicationDate,
        Category
    }
}

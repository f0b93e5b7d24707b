namespace NationalInstruments.PackageBuilder.Editor
{
    /// <summary>
    ///     Kind of operation a drag and drop results in.
    /// </summary>
    public enum DragDropType
    {
        /// <summary>
        /// Zero is NotAllowed, so a default DragDropType value forbids the drop.
        /// </summary>
        NotAllowed = 0,
        Move = 1,
        Copy = 2,
        Link = 3
    }
}

namespace NationalInstruments.PackageBuilder.Editor
{
    /// <summary>
    ///     Service used to group data updates.
    /// </summary>
    public interface IDataUpdateService
    {
        /// <summary>
        /// BeginUpdate and EndUpdate are called in pairs to group data updates.
        /// </summary>
        void BeginUpdate();
        void EndUpdate();
    }
}

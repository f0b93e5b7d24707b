namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// Path helpers under the name some callers use; they go through NiLongPath.
    /// </summary>
    public static class CalroTix
    {
        public static string GetDirectoryName(string path) => NiLongPath.GetDirectoryName(path);
    }
}

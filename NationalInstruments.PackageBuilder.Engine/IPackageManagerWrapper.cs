namespace NationalInstruments.PackageBuilder.Engine
{
    public interface IPackageManagerWrapper<TPackage, TFeed>
    {
    }
}

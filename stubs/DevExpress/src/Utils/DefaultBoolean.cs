// Stand-in for DevExpress.Utils.DefaultBoolean: a three-state flag whose Default defers to the owner.
namespace DevExpress.Utils
{
    public enum DefaultBoolean
    {
        True,
        False,
        Default
    }
}

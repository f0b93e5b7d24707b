// Stand-in for DevExpress.Data.TreeList.NodeChangeType: what happened to a tree list node.
namespace DevExpress.Data.TreeList
{
    public enum NodeChangeType
    {
        Add,
        Remove
    }
}

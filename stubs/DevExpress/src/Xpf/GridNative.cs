// Stand-in for DevExpress.Xpf.Grid.Native.TreeListNodeExtensions: expanding or collapsing a node.
namespace DevExpress.Xpf.Grid.Native
{
    public static class TreeListNodeExtensions
    {
        public static void SetNodeExpanded(this TreeListNode node, bool expanded) => node.IsExpanded = expanded;
    }
}

// Stand-in for DevExpress.Xpf.Dialogs.Controls.BreadCrumbHistoryItem: an entry of a bread crumb
// control's navigation history (the history changed event arguments carry lists of them).
namespace DevExpress.Xpf.Dialogs.Controls
{
    public class BreadCrumbHistoryItem
    {
    }
}

/*
 * Brackets batched changes on the attached DevExpress data control, synchronously on its
 * dispatcher; without such a control both calls do nothing.
 */
using DevExpress.Mvvm.UI;
using DevExpress.Xpf.Grid;

namespace NationalInstruments.PackageBuilder.Editor
{
    public class DataUpdateService : ServiceBase, IDataUpdateService
    {
        public void BeginUpdate()
        {
            Dispatcher.Invoke(() => (AssociatedObject as DataControlBase)?.BeginDataUpdate());
        }

        public void EndUpdate()
        {
            Dispatcher.Invoke(() => (AssociatedObject as DataControlBase)?.EndDataUpdate());
        }
    }
}

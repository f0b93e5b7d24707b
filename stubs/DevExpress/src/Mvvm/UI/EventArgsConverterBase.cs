// Stand-in for DevExpress.Mvvm.UI.EventArgsConverterBase<TArgs>: turns an event's arguments into a
// command parameter.
namespace DevExpress.Mvvm.UI
{
    public abstract class EventArgsConverterBase<TArgs>
    {
        protected abstract object Convert(object sender, TArgs args);
    }
}

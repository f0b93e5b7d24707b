// Stand-in for DevExpress.Mvvm.UI.EventArgsConverterBase<TArgs>: turns an event's arguments into a
// command parameter.
namespace DevExpress.Mvvm.UI
{
    public interface IEventArgsConverter
    {
        object Convert(object sender, object args);
    }

    public abstract class EventArgsConverterBase<TArgs> : IEventArgsConverter
    {
        object IEventArgsConverter.Convert(object sender, object args) => args is TArgs typedArgs ? Convert(sender, typedArgs) : null;

        protected abstract object Convert(object sender, TArgs args);
    }
}

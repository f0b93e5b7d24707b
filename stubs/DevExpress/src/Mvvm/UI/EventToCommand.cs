// Stand-in for DevExpress.Mvvm.UI.EventToCommand: runs a command when an event of the element it is
// attached to is raised, passing the event's arguments (through a converter) when asked.
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using DevExpress.Mvvm.UI.Interactivity;

namespace DevExpress.Mvvm.UI
{
    public class EventToCommand : Behavior<DependencyObject>
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register(nameof(Command), typeof(ICommand), typeof(EventToCommand));

        private EventInfo _event;
        private Delegate _handler;

        public string EventName { get; set; }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public bool PassEventArgsToCommand { get; set; }

        public IEventArgsConverter EventArgsConverter { get; set; }

        protected override void OnAttached()
        {
            base.OnAttached();
            _event = AssociatedObject.GetType().GetEvent(EventName);
            var onEvent = typeof(EventToCommand).GetMethod(nameof(OnEvent), BindingFlags.Instance | BindingFlags.NonPublic);
            _handler = Delegate.CreateDelegate(_event.EventHandlerType, this, onEvent);
            _event.AddEventHandler(AssociatedObject, _handler);
        }

        protected override void OnDetaching()
        {
            _event.RemoveEventHandler(AssociatedObject, _handler);
            base.OnDetaching();
        }

        private void OnEvent(object sender, EventArgs args)
        {
            // With PassEventArgsToCommand off, this stub always passes null because it has no
            // CommandParameter property, unlike DevExpress, whose EventToCommand passes its
            // CommandParameter.
            var parameter = !PassEventArgsToCommand ? null
                : EventArgsConverter != null ? EventArgsConverter.Convert(sender, args)
                : args;
            if (Command?.CanExecute(parameter) == true)
            {
                Command.Execute(parameter);
            }
        }
    }
}

// Stand-in for DevExpress.Mvvm.Messenger: delivers a sent message to every live recipient registered
// for the message's type.
using System;
using System.Collections.Generic;
using System.Linq;

namespace DevExpress.Mvvm
{
    public interface IMessenger
    {
        void Register<TMessage>(object recipient, Action<TMessage> action);

        void Send<TMessage>(TMessage message);
    }

    public class Messenger : IMessenger
    {
        private readonly List<Registration> _registrations = new List<Registration>();

        /// <summary>
        /// Get-only here; in DevExpress, Messenger.Default can be set to replace the default
        /// messenger.
        /// </summary>
        public static IMessenger Default { get; } = new Messenger();

        public void Register<TMessage>(object recipient, Action<TMessage> action)
        {
            lock (_registrations)
            {
                _registrations.Add(new Registration(recipient, typeof(TMessage), m => action((TMessage)m)));
            }
        }

        public void Send<TMessage>(TMessage message)
        {
            List<Registration> targets;
            lock (_registrations)
            {
                _registrations.RemoveAll(r => !r.Recipient.IsAlive);
                targets = _registrations.Where(r => r.MessageType == typeof(TMessage)).ToList();
            }
            targets.ForEach(r => r.Action(message));
        }

        private sealed class Registration
        {
            public Registration(object recipient, Type messageType, Action<object> action)
            {
                Recipient = new WeakReference(recipient);
                MessageType = messageType;
                Action = action;
            }

            public WeakReference Recipient { get; }
            public Type MessageType { get; }
            public Action<object> Action { get; }
        }
    }
}

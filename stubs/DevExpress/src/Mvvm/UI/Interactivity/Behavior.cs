// Stand-in for DevExpress.Mvvm.UI.Interactivity: a behavior attached to one element, and
// Interaction.Behaviors, the attached collection through which XAML attaches behaviors. Behaviors are
// freezables in a freezable collection, so their bindings see the element's DataContext.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;

namespace DevExpress.Mvvm.UI.Interactivity
{
    public abstract class Behavior : Freezable
    {
        internal abstract void AttachTo(DependencyObject associatedObject);

        internal abstract void DetachFrom();

        protected override Freezable CreateInstanceCore() => (Freezable)Activator.CreateInstance(GetType());
    }

    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        public T AssociatedObject { get; private set; }

        public void Attach(T associatedObject)
        {
            AssociatedObject = associatedObject;
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }

        internal override void AttachTo(DependencyObject associatedObject) => Attach((T)associatedObject);

        internal override void DetachFrom() => Detach();

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }
    }

    /// <summary>The behaviors of one element: each is attached to it when added and detached when removed.</summary>
    public class BehaviorCollection : FreezableCollection<Behavior>
    {
        private readonly DependencyObject _owner;
        private readonly List<Behavior> _attached = new List<Behavior>();

        internal BehaviorCollection(DependencyObject owner)
        {
            _owner = owner;
            ((INotifyCollectionChanged)this).CollectionChanged += (s, e) => Update();
        }

        private void Update()
        {
            foreach (var removed in _attached.Except(this).ToList())
            {
                _attached.Remove(removed);
                removed.DetachFrom();
            }
            foreach (var added in this.Except(_attached).ToList())
            {
                _attached.Add(added);
                added.AttachTo(_owner);
            }
        }
    }

    public static class Interaction
    {
        public static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached("Behaviors", typeof(BehaviorCollection), typeof(Interaction), new PropertyMetadata(null));

        /// <summary>The element's behaviors, made on first use (XAML adds its items to this collection).</summary>
        public static BehaviorCollection GetBehaviors(DependencyObject element)
        {
            var behaviors = (BehaviorCollection)element.GetValue(BehaviorsProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection(element);
                element.SetValue(BehaviorsProperty, behaviors);
            }
            return behaviors;
        }
    }
}

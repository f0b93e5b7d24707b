using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Threading;

namespace NationalInstruments.PackageBuilder.Editor
{
    /// <summary>
    /// ObservableMirrorCollection represents a collection that is a "mirror" of the data in some external non-observable data.
    /// This class provides an equivalent mechanism to ObservableCollection with the additional feature of not requiring
    /// copies of the data being observed. Instead data and functions are copied in from external sources via a surrogate model approach.
    /// The collection is maintained on the UI thread in a way that allows UI bindings to the collection.
    /// </summary>
    /// <typeparam name="TObserve">The type used to populate the observable collection</typeparam>
    /// <typeparam name="TArg">The type used to directly add observable data</typeparam>
    public class ObservableMirrorCollection<TObserve, TArg> : IEnumerable<TObserve>, INotifyCollectionChanged where TObserve: class
    {
        /// <summary>
        /// Observable collection object of view models to update
        /// </summary>
        private ObservableCollection<TObserve> _observableCollection;

        /// Dictionary where the keys are the incoming models and the values are
        /// the outgoing models (ViewModels).
        private Dictionary<TArg, TObserve> _incomingToOutgoingModels;

        /// <summary>
        /// Default initializer, create an empty mirrored collection which is the basis
        /// for table of the UI
        /// </summary>
        public ObservableMirrorCollection()
        {
            // The inner collection is created once and never replaced, so the CollectionChanged
            // subscription below stays valid for the object's lifetime.
            _observableCollection = new ObservableCollection<TObserve>();
            // Forwards the inner collection's events with this object as sender, so bindings see
            // changes through the mirror.
            _observableCollection.CollectionChanged += OnObservableCollectionChangedHandler;

            // The map from models to view models starts empty. TArg is used as a dictionary key,
            // so it must not be null and needs stable equality.
            _incomingToOutgoingModels = new Dictionary<TArg, TObserve>();
        }

        /// <summary>
        /// Observable collection of view models that make up the mirror
        /// </summary>
        public IEnumerable<TObserve> Collection => _observableCollection;

        /// <summary>
        /// Fires collection changed events to the observable mirror collection.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Returns an enumerator over the mirrored view models.
        /// </summary>
        public IEnumerator<TObserve> GetEnumerator()
        {
            // Enumerates the live inner collection. Changing it during enumeration throws, as
            // ObservableCollection does.
            return _observableCollection.GetEnumerator();
        }

        /// <summary>
        /// Non-generic form used by WPF bindings; it defers to the typed enumerator.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            // Delegates so both enumerators walk the same sequence.
            return GetEnumerator();
        }
        
        /// <summary>
        /// Handles the collection changing.
        /// </summary>
        /// <param name="sender">Object calling handler.</param>
        /// <param name="e">Collection changed event arguments.</param>
        private void OnObservableCollectionChangedHandler(object sender, NotifyCollectionChangedEventArgs e)
        {
            // With no subscribers the event is skipped; the null-conditional call avoids a null
            // reference.
            CollectionChanged?.Invoke(this, e);
        }
    }
}

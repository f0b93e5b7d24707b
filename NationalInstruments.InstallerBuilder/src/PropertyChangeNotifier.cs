using System;
using System.ComponentModel;

namespace NationalInstruments.InstallerBuilder
{
    /// <summary>
    /// Represents a provider property change notification.
    /// </summary>
    public abstract class PropertyChangeNotifier : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// The flag is internal so overrides such as Installer.Dispose can return early. Only the
        /// base Dispose(bool) sets it, so overrides must call the base version after their own
        /// cleanup.
        /// </summary>
        internal bool _disposed = false;

        /// <summary>
        /// The key object belongs to each instance, so handlers never cross between notifiers.
        /// </summary>
        private object EventPropertyChanged = new object();
        private EventHandlerList _events = new EventHandlerList();

        #region Constructors

        /// <summary>
        /// Initializes a new instance of PropertyChangeNotifier.
        /// </summary> 
        protected PropertyChangeNotifier()
        {
        }
        #endregion

        #region Properties 

        internal EventHandlerList Events
        {
            get { return _events; }
        }
        #endregion 

        #region Public Evevnts

        /// <summary> 
        /// Occurs when property value changes.
        /// </summary> 
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                lock (this)
                {
                    // Add and remove are serialized on this instance. Raising reads the list
                    // without taking the lock.
                    Events.AddHandler(EventPropertyChanged, value);
                }
            }

            remove
            {
                lock (this)
                {
                    Events.RemoveHandler(EventPropertyChanged, value);
                }
            }
        }

        /// <summary>
        /// Raises the PropertyChanged Event.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        public void RaiseOnPropertyChanged(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }
        #endregion 

        #region Methods

        /// <summary>
        /// Raises the PropertyChanged Event.
        /// </summary>
        /// <param name="e">The event data.</param>
        /// <remarks>
        /// Must Call the base class version of this method when overriding this method in a derived class.
        /// </remarks>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            PropertyChangedEventHandler handler =
                Events[EventPropertyChanged] as PropertyChangedEventHandler;

            if (handler != null)
            {
                // The sender is always this object, whatever raised the change.
                handler(this, e);
            }
        }

        /// <summary>
        /// Raises the PropertyChanged Event.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <remarks>
        /// Must Call the base class version of this method when overriding this method in a derived class.
        /// </remarks>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // A new args object is created for every notification.
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Disposes the instance of the installer.
        /// </summary> 
        public void Dispose()
        {
            Dispose(true);
            // Dispose(true) runs first, and then finalization is suppressed for this object.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the instance of the installer.
        /// </summary>
        /// <param name="disposing">
        /// True - to dispose managed as well as unmanaged resources,
        /// False - dispose only unmanaged resources
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            // Only the flag changes. Handlers already in the event list stay subscribed.
            _disposed = true;
        }

        #endregion
    }
}

using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.WPFControls
{
    /// <summary>
    /// This class is base class for OutdatedProject and OutdatedReference classes and implements INotifyPropertyChanged interface.
    /// </summary>
    public abstract class BaseElement : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts ticked, so every project and reference is selected until the user clears it.
        /// </summary>
        internal Nullable<Boolean> _isChecked = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseElement"/> class.
        /// </summary>
        public BaseElement()
        {
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="BaseElement"/> is checked.
        /// </summary>
        public Nullable<Boolean> IsChecked
        {
            get
            {
                return _isChecked;
            }

            // The public setter is for user edits and pushes the new state to related elements;
            // IsCheckedInternal is for those updates so they don't recurse back.
            set
            {
                _isChecked = value;
                OnPropertyChanged("IsChecked");
                UpdateCheckedStates();
            }
        }

        internal Nullable<Boolean> IsCheckedInternal
        {
            get
            {
                return _isChecked;
            }
            // Raises the same "IsChecked" notification as the public setter so bindings refresh,
            // but skips UpdateCheckedStates to avoid the project and reference updating each other
            // in a loop.
            set
            {
                _isChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// Mark in method to retirieve name of calling method by default
        /// </summary>
        /// <param name="propertyName"></param>
        private void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Updates the state of IsChecked property of child elements.
        /// </summary>
        internal abstract void UpdateCheckedStates();
    }
}

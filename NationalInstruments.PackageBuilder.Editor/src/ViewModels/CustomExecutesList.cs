using System;
using System.Linq;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using DevExpress.Mvvm.Native;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// Eases the manipulation of <see cref="IPackage.CustomExecutes"/>
    /// by grouping them by step and schedule.
    /// </summary>
    public class CustomExecutesList : INotifyPropertyChanged
    {
        /// <summary>
        /// Supplies the current step and schedule; every selection change re-keys the list through
        /// CurrentChanged.
        /// </summary>
        private readonly CustomExecutesFilterCollectionView _filter;
        /// <summary>
        /// Key of the bucket that FilteredCustomExecutes mirrors; it is replaced only by
        /// UpdateContext.
        /// </summary>
        private Tuple<StepType, ScheduleType> _filterKey;
        /// <summary>
        /// One list per step and schedule pair. MakeKey creates a bucket before it is indexed, so
        /// lookups by _filterKey never miss.
        /// </summary>
        private readonly Dictionary<Tuple<StepType, ScheduleType>, IList<ICustomExecute>> _filterDictionary;
        private int _currentIndex;
        private ICustomExecute _clipboard;

        /// <summary>
        /// UpdateContext runs before PrePopulate so _filterKey and its bucket exist even when
        /// customExecutes is null. Handlers are attached last, so the initial fill raises no
        /// notifications to subscribers.
        /// </summary>
        public CustomExecutesList(CustomExecutesFilterCollectionView filter, IEnumerable<ICustomExecute> customExecutes = null)
        {
            _filter = filter;
            _filterDictionary = new Dictionary<Tuple<StepType, ScheduleType>, IList<ICustomExecute>>();
            // Throws if the filter has no current item, because CurrentStep casts CurrentItem.
            UpdateContext();
            PrePopulate(customExecutes);

            filter.CurrentChanged += Filter_CurrentChanged;
            FilteredCustomExecutes.CollectionChanged += FilteredCustomExecutes_CollectionChanged;
        }

        /// <summary>
        /// All of the <see cref="ICustomExecute"/>s that currently exist.
        /// </summary>
        public IList<ICustomExecute> TotalCustomExecutes =>
            _filterDictionary.Values.SelectMany(x => x).ToList();

        /// <summary>
        /// Current <see cref="ICustomExecute"/>.
        /// </summary>
        public ICustomExecute CurrentCustomExecute => FilteredCustomExecutes.ElementAt(CurrentIndex);

        /// <summary>
        /// The <see cref="ITargetRootDirectory"/> of the current <see cref="ICustomExecute"/>.
        /// </summary>
        public ITargetRootDirectory CurrentCustomExecuteRoot
        {
            // Each getter returns a neutral value when nothing is selected, so bindings never
            // index an empty list.
            get => IsCurrentIndexOutOfRange ? null : CurrentCustomExecute.Root;
            set => this.SetCustomExecuteValue(x => CurrentCustomExecute.Root = x, CurrentCustomExecuteRoot, value);
        }

        /// <summary>
        /// The name of the current <see cref="ICustomExecute"/>.
        /// </summary>
        public string CurrentCustomExecuteName
        {
            get => IsCurrentIndexOutOfRange ? string.Empty : CurrentCustomExecute.ExeName;
            set => this.SetCustomExecuteValue(x => CurrentCustomExecute.ExeName = x, CurrentCustomExecuteName, value);
        }

        /// <summary>
        /// The arguments of the current <see cref="ICustomExecute"/>.
        /// </summary>
        public string CurrentCustomExecuteArguments
        {
            get => IsCurrentIndexOutOfRange ? string.Empty : CurrentCustomExecute.Arguments;
            set => this.SetCustomExecuteValue(x => CurrentCustomExecute.Arguments = x, CurrentCustomExecuteArguments, value);
        }

        /// <summary>
        /// Whether the current <see cref="ICustomExecute"/> waits.
        /// </summary>
        public bool WillCurrentCustomExecuteWait
        {
            get => !IsCurrentIndexOutOfRange && CurrentCustomExecute.Wait;
            set => this.SetCustomExecuteValue(x => CurrentCustomExecute.Wait = x, WillCurrentCustomExecuteWait, value);
        }

        /// <summary>
        /// Whether the current <see cref="ICustomExecute"/> ignores its errors.
        /// </summary>
        public bool WillCurrentCustomExecuteIgnoreErrors
        {
            get => !IsCurrentIndexOutOfRange && CurrentCustomExecute.IgnoreErrors;
            set => this.SetCustomExecuteValue(x => CurrentCustomExecute.IgnoreErrors = x, WillCurrentCustomExecuteIgnoreErrors, value);
        }

        /// <summary>
        /// Whether the current <see cref="ICustomExecute"/> shows its console window.
        /// </summary>
        public bool WillCurrentCustomExecuteShowConsoleWindow
        {
            get => !IsCurrentIndexOutOfRange && !CurrentCustomExecute.HideConsoleWindow;
            // The stored flag is the inverse of the exposed one, so the current and new values are
            // both negated before they are compared.
            set => this.SetCustomExecuteValue(x => CurrentCustomExecute.HideConsoleWindow = x, !WillCurrentCustomExecuteShowConsoleWindow, !value);
        }

        /// <summary>
        /// Mirrors the bucket under _filterKey index for index; every mutation below writes both
        /// lists at the same position.
        /// </summary>
        public ObservableCollection<ICustomExecute> FilteredCustomExecutes { get; } = new ObservableCollection<ICustomExecute>();

        /// <summary>
        /// The index of <see cref="CurrentCustomExecute"/> in <see cref="FilteredCustomExecutes"/>.
        /// </summary>
        public int CurrentIndex
        {
            get => _currentIndex;
            set
            {
                if (_currentIndex == value)
                {
                    return;
                }

                // Every index change re-reads the edit pane fields for the newly selected item.
                _currentIndex = value;
                OnPropertyChanged();
                RefreshEditPane();
            }
        }

        public StepType CurrentStep => _filter.CurrentStep;

        public ScheduleType CurrentSchedule => _filter.CurrentSchedule;

        /// <summary>
        /// Whether the previous index is out of range.
        /// </summary>
        public bool IsPreviousIndexOutOfRange => CurrentIndex - 1 < 0 || !(CurrentIndex - 1 < FilteredCustomExecutes.Count);

        /// <summary>
        /// Whether the current index is out of range.
        /// </summary>
        public bool IsCurrentIndexOutOfRange => CurrentIndex < 0 || !(CurrentIndex < FilteredCustomExecutes.Count);

        /// <summary>
        /// Whether the next index is out of range.
        /// </summary>
        public bool IsNextIndexOutOfRange => CurrentIndex + 1 < 0 || !(CurrentIndex + 1 < FilteredCustomExecutes.Count);

        public ICustomExecute Clipboard
        {
            get => _clipboard;
            set
            {
                if (ReferenceEquals(_clipboard, value))
                {
                    return;
                }

                _clipboard = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Inserts the provided <see cref="ICustomExecute"/> into the
        /// current step and schedule.
        /// </summary>
        /// <param name="customExecute">The custom execute to insert.</param>
        public void Insert(ICustomExecute customExecute)
        {
            // With zero or one item, or no valid selection, the item is appended and selected.
            // Otherwise it goes right after the selection: with index 2 selected, it lands at 3.
            if (FilteredCustomExecutes.IsEmptyOrSingle() || IsCurrentIndexOutOfRange)
            {
                AddCustomExecute(customExecute);
                CurrentIndex = FilteredCustomExecutes.Count - 1;
                return;
            }

            var index = CurrentIndex + 1;
            InsertCustomExecuteAt(index, customExecute);
            CurrentIndex = index;
        }

        /// <summary>
        /// Deletes the currently selected <see cref="ICustomExecute"/>.
        /// </summary>
        public void DeleteCurrentIndex()
        {
            // An empty list or an invalid index leaves everything unchanged.
            if (!FilteredCustomExecutes.Any() || IsCurrentIndexOutOfRange)
            {
                return;
            }

            var index = CurrentIndex;
            RemoveCustomExecuteAt(index);
            // Selection moves to the previous item, or stays at 0 after removing the first one. It
            // may then be out of range if the list became empty.
            CurrentIndex = index == 0 ? 0 : index - 1;
        }

        /// <summary>
        /// Moves up the currently selected <see cref="ICustomExecute"/>.
        /// </summary>
        public void MoveUpCurrentIndex()
        {
            // The first item cannot move up; the swap needs a valid index - 1.
            if (!FilteredCustomExecutes.Any() || IsCurrentIndexOutOfRange || IsPreviousIndexOutOfRange)
            {
                return;
            }

            var index = CurrentIndex;
            MoveCustomExecuteUp(index);
            CurrentIndex = index - 1;
        }

        /// <summary>
        /// Moves down the currently selected <see cref="ICustomExecute"/>.
        /// </summary>
        public void MoveDownCurrentIndex()
        {
            // The last item cannot move down; the swap needs a valid index + 1.
            if (!FilteredCustomExecutes.Any() || IsCurrentIndexOutOfRange || IsNextIndexOutOfRange)
            {
                return;
            }

            var index = CurrentIndex;
            MoveCustomExecuteDown(index);
            CurrentIndex = index + 1;
        }

        /// <summary>
        /// Copies the current <see cref="ICustomExecute"/> to <see cref="Clipboard"/>.
        /// </summary>
        public void Copy()
        {
            // Stores a new CustomExecute built from the current one, so later edits to the current
            // item do not change the clipboard. Throws when nothing is selected.
            Clipboard = new CustomExecute(CurrentCustomExecute);
        }

        /// <summary>
        /// Cuts the current <see cref="ICustomExecute"/> and copies it to the <see cref="Clipboard"/>.
        /// </summary>
        public void Cut()
        {
            // Copy has to run before the delete, while CurrentCustomExecute still points at the
            // item.
            Copy();
            DeleteCurrentIndex();
        }

        public void Paste()
        {
            // The pasted item takes the current step and schedule, so it can be pasted into a
            // different group from the one it was copied from.
            var customExecute = new CustomExecute(Clipboard)
            {
                Step = CurrentStep,
                Schedule = CurrentSchedule
            };
            Insert(customExecute);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void Filter_CurrentChanged(object sender, EventArgs e)
        {
            UpdateContext();
            // Raised under the handler's own name; UI_Changed reacts to any property name.
            OnPropertyChanged(nameof(Filter_CurrentChanged));
        }

        private void FilteredCustomExecutes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(nameof(IsPreviousIndexOutOfRange));
            OnPropertyChanged(nameof(IsCurrentIndexOutOfRange));
            OnPropertyChanged(nameof(FilteredCustomExecutes));
            OnPropertyChanged(nameof(IsNextIndexOutOfRange));
            // The contents changed, so the selection may point at a different item even though the
            // index is the same.
            RefreshEditPane();
        }

        private void RefreshEditPane()
        {
            OnPropertyChanged(nameof(CurrentCustomExecuteRoot));
            OnPropertyChanged(nameof(CurrentCustomExecuteName));
            OnPropertyChanged(nameof(CurrentCustomExecuteArguments));
            OnPropertyChanged(nameof(WillCurrentCustomExecuteWait));
            OnPropertyChanged(nameof(WillCurrentCustomExecuteIgnoreErrors));
            OnPropertyChanged(nameof(WillCurrentCustomExecuteShowConsoleWindow));
        }

        /// <summary>
        /// Adds the <see cref="ICustomExecute"/> to the <see cref="FilteredCustomExecutes"/> list
        /// and the <see cref="_filterDictionary"/>.
        /// </summary>
        private void AddCustomExecute(ICustomExecute customExecute)
        {
            FilteredCustomExecutes.Add(customExecute);
            _filterDictionary[_filterKey].Add(customExecute);
        }

        /// <summary>
        /// Inserts the <see cref="ICustomExecute"/> to the <see cref="FilteredCustomExecutes"/>
        /// and the <see cref="_filterDictionary"/> at the specified index.
        /// </summary>
        private void InsertCustomExecuteAt(int index, ICustomExecute customExecute)
        {
            FilteredCustomExecutes.Insert(index, customExecute);
            _filterDictionary[_filterKey].Insert(index, customExecute);
        }

        /// <summary>
        /// Removes the <see cref="ICustomExecute"/> from the <see cref="FilteredCustomExecutes"/> list
        /// and the <see cref="_filterDictionary"/> at the specified index.
        /// </summary>
        private void RemoveCustomExecuteAt(int index)
        {
            FilteredCustomExecutes.RemoveAt(index);
            _filterDictionary[_filterKey].RemoveAt(index);
        }

        /// <summary>
        /// Moves the <see cref="ICustomExecute"/> up from the <see cref="FilteredCustomExecutes"/> list
        /// and the <see cref="_filterDictionary"/> at the specified index.
        /// </summary>
        private void MoveCustomExecuteUp(int index)
        {
            // Swaps with the previous item in both lists. The swap uses assignment, not Move, so
            // the collection raises Replace events.
            var current = FilteredCustomExecutes[index];

            FilteredCustomExecutes[index] = FilteredCustomExecutes.ElementAt(index - 1);
            FilteredCustomExecutes[index - 1] = current;

            _filterDictionary[_filterKey][index] = _filterDictionary[_filterKey].ElementAt(index - 1);
            _filterDictionary[_filterKey][index - 1] = current;
        }

        /// <summary>
        /// Moves the <see cref="ICustomExecute"/> down from the <see cref="FilteredCustomExecutes"/> list
        /// and the <see cref="_filterDictionary"/> at the specified index.
        /// </summary>
        private void MoveCustomExecuteDown(int index)
        {
            var current = FilteredCustomExecutes[index];

            FilteredCustomExecutes[index] = FilteredCustomExecutes.ElementAt(index + 1);
            FilteredCustomExecutes[index + 1] = current;

            _filterDictionary[_filterKey][index] = _filterDictionary[_filterKey].ElementAt(index + 1);
            _filterDictionary[_filterKey][index + 1] = current;
        }

        /// <summary>
        /// Sets the <see cref="_filterKey"/> to the current step and schedule then updates
        /// the <see cref="FilteredCustomExecutes"/> collection to the corresponding lists
        /// from the <see cref="_filterDictionary"/>.
        /// </summary>
        private void UpdateContext()
        {
            // MakeKey creates the bucket if it is missing, so the indexer on the next line cannot
            // throw.
            _filterKey = MakeKey(_filter.CurrentStep, _filter.CurrentSchedule);

            FilteredCustomExecutes.Clear();
            FilteredCustomExecutes.AddRange(_filterDictionary[_filterKey]);

            // Selection resets to the first item on every group switch, even when that group is
            // empty.
            CurrentIndex = 0;
        }

        /// <summary>
        /// Sets the current <see cref="ICustomExecute"/> value if the index is in range
        /// and the new value is different from the current one. Then it triggers <see cref="OnPropertyChanged"/>
        /// to refresh the UI.
        /// </summary>
        private void SetCustomExecuteValue<T>(Action<T> setter, T currentValue, T newValue)
        {
            // A null currentValue always passes through to the setter. Value types compare with
            // boxed Equals.
            if (IsCurrentIndexOutOfRange || (currentValue != null && currentValue.Equals(newValue)))
            {
                return;
            }

            var index = CurrentIndex;
            setter(newValue);
            // Rewriting the same CurrentIndex is a no-op and does not refresh the edit pane by
            // itself.
            OnPropertyChanged(nameof(FilteredCustomExecutes));
            CurrentIndex = index;
        }

        /// <summary>
        /// Populates the <see cref="_filterDictionary"/> with the contents of <paramref name="customExecutes"/>.
        /// </summary>
        /// <param name="customExecutes">IPackage.CustomExecutes</param>
        private void PrePopulate(IEnumerable<ICustomExecute> customExecutes)
        {
            if (customExecutes == null)
            {
                return;
            }

            foreach (var customExecute in customExecutes)
            {
                var key = MakeKey(customExecute.Step, customExecute.Schedule);
                // Items keep their input order within each bucket.
                _filterDictionary[key].Add(customExecute);
            }

            // Refills FilteredCustomExecutes, because the constructor's first UpdateContext ran
            // against empty buckets.
            UpdateContext();
        }

        /// <summary>
        /// Creates a key from the provided <paramref name="step"/> and <paramref name="schedule"/>
        /// for use with the <see cref="CustomExecutesList"/> class.
        /// </summary>
        /// <param name="step">The step to use in the key.</param>
        /// <param name="schedule">The schedule to use in the key.</param>
        /// <returns>Tuple of the step and schedule.</returns>
        private Tuple<StepType, ScheduleType> MakeKey(StepType step, ScheduleType schedule)
        {
            // Tuple compares by value, so equal step and schedule pairs map to the same bucket.
            var key = new Tuple<StepType, ScheduleType>(step, schedule);
            if (!_filterDictionary.ContainsKey(key))
            {
                _filterDictionary[key] = new ObservableCollection<ICustomExecute>();
            }

            return key;
        }
    }
}

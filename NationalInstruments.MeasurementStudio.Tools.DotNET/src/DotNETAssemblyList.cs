using System;
using System.Collections;
using NationalInstruments.MeasurementStudio.Text;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET
{
    /// <summary>
    /// A collection that stores <see cref="AssemblyFile" /> objects.
    /// </summary>
    [Serializable]
    public class DotNETAssemblyList : IList
    {
        #region Constants

        private const string ArgumentName = "item";
        private const string ToStringFormat = "{0}: Count={1}";
        private const string InvalidType = "(Unknown)";
        private const string InvalidTypeError = "This collection does not support objects of type {0}.";

        #endregion

        #region Fields

        // Collection
        private ArrayList _list;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DotNETAssemblyList" /> class.
        /// </summary>
        public DotNETAssemblyList()
        {
            _list = new ArrayList();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DotNETAssemblyList" /> class.
        /// </summary>
        /// <param name="item">
        /// An existing collection of objects to add to the new collection.
        /// </param>
        public DotNETAssemblyList(DotNETAssemblyList item) : this()
        {
            if (item == null)
            {
                throw new ArgumentNullException(ArgumentName);
            }

            AddRange(item);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DotNETAssemblyList" /> class.
        /// </summary>
        /// <param name="item">
        /// An array of objects to add to the new collection.
        /// </param>
        public DotNETAssemblyList(AssemblyFile[] item) : this()
        {
            if (item == null)
            {
                throw new ArgumentNullException(ArgumentName);
            }

            AddRange(item);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the number of items currently in the collection.
        /// </summary>
        public int Count
        {
            get { return _list.Count; }
        }

        /// <summary>
        /// Gets or sets the <see cref="AssemblyFile" /> object at the specified index.
        /// </summary>
        public AssemblyFile this[int index]
        {
            get { return (AssemblyFile)_list[index]; }
            set { _list[index] = value; }
        }

        /// <summary>
        /// The untyped indexer and the other IList members reject anything that is not an
        /// AssemblyFile, including null, with NotSupportedException; the typed members accept null.
        /// </summary>
        object IList.this[int index]
        {
            get { return _list[index]; }
            set
            {
                if (!(value is AssemblyFile))
                {
                    throw GetInvalidTypeException(value);
                }
                _list[index] = value;
            }
        }

        bool ICollection.IsSynchronized
        {
            get { return _list.IsSynchronized; }
        }

        bool IList.IsFixedSize
        {
            get { return _list.IsFixedSize; }
        }

        bool IList.IsReadOnly
        {
            get { return _list.IsReadOnly; }
        }

        object ICollection.SyncRoot
        {
            get { return _list.SyncRoot; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns a <see cref="string" /> that represents the current <see cref="Object" />.
        /// </summary>
        public override string ToString()
        {
            return string.Format(ToStringFormat, GetType().Name, Count);
        }

        /// <summary>
        /// Adds a <see cref="AssemblyFile" /> object to end of the collection.
        /// </summary>
        public int Add(AssemblyFile item)
        {
            return _list.Add(item);
        }

        int IList.Add(object item)
        {
            if (!(item is AssemblyFile))
            {
                throw GetInvalidTypeException(item);
            }
            return _list.Add(item);
        }

        /// <summary>
        /// Adds an array of <see cref="AssemblyFile" /> objects to end of the collection.
        /// </summary>
        public void AddRange(params AssemblyFile[] item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(ArgumentName);
            }
            foreach (AssemblyFile file in item)
            {
                _list.Add(file);
            }
        }

        /// <summary>
        /// Adds an existing <see cref="DotNETAssemblyList" /> to the end of the collection.
        /// </summary>
        public void AddRange(DotNETAssemblyList item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(ArgumentName);
            }
            foreach (AssemblyFile file in item)
            {
                _list.Add(file);
            }
        }

        /// <summary>
        /// Removes all <see cref="AssemblyFile" /> objects from the collection.
        /// </summary>
        public void Clear()
        {
            _list.Clear();
        }

        /// <summary>
        /// Returns true if a <see cref="AssemblyFile" /> object exists in the collection.
        /// </summary>
        public bool Contains(string name)
        {
            for (int j = 0; j < _list.Count; j++)
            {
                AssemblyFile current = _list[j] as AssemblyFile;
                if ((current != null) && StringUtility.CompareNoCase(current.Name, name))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true if a <see cref="AssemblyFile" /> object exists in the collection.
        /// </summary>
        public bool Contains(AssemblyFile item)
        {
            return _list.Contains(item);
        }

        bool IList.Contains(object item)
        {
            if (!(item is AssemblyFile))
            {
                throw GetInvalidTypeException(item);
            }
            return _list.Contains(item);
        }

        /// <summary>
        /// Copies the collection to an existing string array.
        /// </summary>
        public void CopyTo(AssemblyFile[] array, int index)
        {
            _list.CopyTo(array, index);
        }

        void ICollection.CopyTo(Array array, int index)
        {
            _list.CopyTo(array, index);
        }

        /// <summary>
        /// Returns the index of the specified <see cref="AssemblyFile" /> object.
        /// </summary>
        public int IndexOf(AssemblyFile item)
        {
            return _list.IndexOf(item);
        }

        int IList.IndexOf(object item)
        {
            if (!(item is AssemblyFile))
            {
                throw GetInvalidTypeException(item);
            }
            return _list.IndexOf(item);
        }

        /// <summary>
        /// Inserts a <see cref="AssemblyFile" /> object at the specified position.
        /// </summary>
        public void Insert(int index, AssemblyFile item)
        {
            _list.Insert(index, item);
        }

        void IList.Insert(Int32 index, Object item)
        {
            if (!(item is AssemblyFile))
            {
                throw GetInvalidTypeException(item);
            }
            _list.Insert(index, item);
        }

        /// <summary>
        /// Returns an enumerator that iterates through the <see cref="DotNETAssemblyList" />.
        /// </summary>
        public DotNETAssemblyEnumerator GetEnumerator()
        {
            return new DotNETAssemblyEnumerator(_list);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new DotNETAssemblyEnumerator(_list);
        }

        /// <summary>
        /// Removes the <see cref="AssemblyFile" /> key from the collection.
        /// </summary>
        public void Remove(AssemblyFile item)
        {
            // Removes only the first matching entry; duplicates stay in the list.
            int index = IndexOf(item);
            if (index >= 0)
            {
                RemoveAt(index);
            }
        }

        void IList.Remove(object item)
        {
            if (!(item is AssemblyFile))
            {
                throw GetInvalidTypeException(item);
            }
            int index = ((IList)this).IndexOf(item);
            if (index >= 0)
            {
                RemoveAt(index);
            }
        }

        /// <summary>
        /// Removes the <see cref="AssemblyFile" /> object at the specified index.
        /// </summary>
        public void RemoveAt(int index)
        {
            _list.RemoveAt(index);
        }

        private Exception GetInvalidTypeException(object obj)
        {
            // A null argument is reported with the "(Unknown)" type name, because null has no type
            // to name.
            return new NotSupportedException(string.Format(InvalidTypeError, ((obj == null) ? (InvalidType) : (obj.GetType().Name))));
        }

        #endregion

        #region Types

        /// <summary>
        /// An enumerator for iterating through a collection of <see cref="AssemblyFile" /> objects.
        /// </summary>
        public class DotNETAssemblyEnumerator : IEnumerator
        {
            #region Fields

            // Enumerator
            private IEnumerator _enumerator;
            private IEnumerable _source;

            #endregion

            #region Constructors

            /// <summary>
            /// Wraps the live ArrayList enumerator, so changing the list while enumerating makes
            /// MoveNext throw, as it does for ArrayList.
            /// </summary>
            internal DotNETAssemblyEnumerator(IEnumerable source)
            {
                _source = source;
                _enumerator = _source.GetEnumerator();
            }

            #endregion

            #region Properties

            Object IEnumerator.Current
            {
                get { return _enumerator.Current; }
            }

            /// <summary>
            /// Gets the value value from the current element.
            /// </summary>
            public AssemblyFile Current
            {
                get { return (AssemblyFile)_enumerator.Current; }
            }

            #endregion

            #region Methods

            /// <summary>
            /// Advances to the next <see cref="AssemblyFile" /> object in the collection.
            /// </summary>
            public bool MoveNext()
            {
                return _enumerator.MoveNext();
            }

            bool IEnumerator.MoveNext()
            {
                return _enumerator.MoveNext();
            }

            /// <summary>
            /// Resets the collection to the starting position.
            /// </summary>
            public void Reset()
            {
                _enumerator.Reset();
            }

            void IEnumerator.Reset()
            {
                _enumerator.Reset();
            }

            #endregion
        }

        #endregion
    }
}

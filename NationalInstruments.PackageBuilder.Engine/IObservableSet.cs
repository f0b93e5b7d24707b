using System.Collections.Generic;
using System.Collections.Specialized;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// A set that reports its changes.
    /// </summary>
    public interface IObservableSet<T> : ISet<T>, INotifyCollectionChanged
    {
    }
}

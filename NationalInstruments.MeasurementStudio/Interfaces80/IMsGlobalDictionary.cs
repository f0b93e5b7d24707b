using System.Runtime.InteropServices;
using System.Collections;

namespace NationalInstruments.MeasurementStudio.Interfaces80
{
    /// <summary>
    /// A dictionary shared by everyone who obtains the service.
    /// </summary>
    [Guid("82446E2D-E0A5-4DAF-A50C-DA6910820057")]
    public interface IMsGlobalDictionary
    {
        void Add(object key, object value);
        void Clear();
        bool Contains(object key);
        void Remove(object key);
        object this[object key] { get; set; }
        ICollection Keys { get; }
        ICollection Values { get; }
    }
}

using System.ComponentModel;

namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// Base of the solution's models: a named object that reports its changes and can re-check
    /// its errors.
    /// </summary>
    public interface IModelBase : INotifyPropertyChanged
    {
        string Name { get; set; }

        void RefreshErrors();
    }
}

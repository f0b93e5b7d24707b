namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// The value of a plugin option.
    /// </summary>
    public interface IConfigurationOptionValue
    {
        object GetValue();

        void SetValue(object value);
    }
}

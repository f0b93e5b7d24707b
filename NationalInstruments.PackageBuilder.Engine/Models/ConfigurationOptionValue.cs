/*
 * Holds a plugin option's value as an untyped object, with no type check on set. CopyAll gives
 * every option its own holder; a reference-type value is shared by the copies.
 */
namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// The value of a plugin option.
    /// </summary>
    public class ConfigurationOptionValue : IConfigurationOptionValue
    {
        private object _value;

        public ConfigurationOptionValue(object value)
        {
            _value = value;
        }

        public object GetValue()
        {
            return _value;
        }

        public void SetValue(object value)
        {
            _value = value;
        }
    }
}

/*
 * An IFailure whose description lists the name of every constructor in a driver beneath a resource
 * header line. The text is built once, in the constructor, so constructors added to the driver
 * afterwards do not appear in it.
 */
using System.IO;
using System.Globalization;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard
{
    class DuplicateConstructorArgsFailure : IFailure
    {
        private string _description;

        public DuplicateConstructorArgsFailure(Driver driver)
        {
            ParameterCheck.ValidateNotNull(driver, "driver");
            using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
            {
                writer.WriteLine(Resources.DuplicateConstructorArgsFailureFormat);
                foreach (DriverFunction function in driver.Constructors)
                {
                    // Each name goes on its own line, indented by eight spaces beneath the header.
                    writer.WriteLine("        {0}", function.Name);
                }
                _description = writer.ToString();
            }
        }

        #region IFailure Members

        string IFailure.SeverityLevel
        {
            get
            {
                return Resources.TODO;
            }
        }

        string IFailure.Description
        {
            get
            {
                return _description;
            }
        }

        #endregion
    }
}

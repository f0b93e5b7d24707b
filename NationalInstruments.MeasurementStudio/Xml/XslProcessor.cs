using System.Xml;
using System.Xml.Xsl;

namespace NationalInstruments.MeasurementStudio.Xml
{
    /// <summary>
    /// Turns an XML data file into a file through an XSL template and the parameters added to it.
    /// </summary>
    public class XslProcessor
    {
        private readonly XsltArgumentList _arguments = new XsltArgumentList();

        /// <summary>
        /// Adds a parameter the template reads as $name; adding a name twice throws.
        /// </summary>
        public void AddParam(string name, object value)
        {
            ParameterCheck.ValidateNotEmpty(name, "name");
            _arguments.AddParam(name, string.Empty, value);
        }

        public void GenerateFileFromTemplate(string dataFile, string templateFile, string outputFile)
        {
            ParameterCheck.ValidateFileExists(dataFile, "dataFile");
            ParameterCheck.ValidateFileExists(templateFile, "templateFile");
            ParameterCheck.ValidateNotEmpty(outputFile, "outputFile");

            XslCompiledTransform transform = new XslCompiledTransform();
            transform.Load(templateFile);
            using (XmlWriter writer = XmlWriter.Create(outputFile, transform.OutputSettings))
            {
                transform.Transform(dataFile, _arguments, writer);
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.Hosting;

namespace NationalInstruments.MeasurementStudio.CodeGeneration
{
    /// <summary>
    /// Lives in an ASP.NET application host whose root is a folder of page templates, and runs one
    /// template to produce text. The values the template reads are handed over through the host's
    /// application domain data, where a template gets them with AppDomain.CurrentDomain.GetData(key).
    /// </summary>
    public class AspCodeGenerator : MarshalByRefObject
    {
        /// <summary>
        /// Runs the template (a file name under the host's root) with the given values; returns what
        /// it wrote.
        /// </summary>
        public string Execute(string fileName, Dictionary<string, object> cache)
        {
            ParameterCheck.ValidateNotEmpty(fileName, "fileName");
            ParameterCheck.ValidateNotNull(cache, "cache");

            foreach (KeyValuePair<string, object> entry in cache)
            {
                AppDomain.CurrentDomain.SetData(entry.Key, entry.Value);
            }
            try
            {
                using (StringWriter writer = new StringWriter(System.Globalization.CultureInfo.InvariantCulture))
                {
                    HttpRuntime.ProcessRequest(new SimpleWorkerRequest(fileName, string.Empty, writer));
                    return writer.ToString();
                }
            }
            finally
            {
                foreach (string key in cache.Keys)
                {
                    AppDomain.CurrentDomain.SetData(key, null);
                }
            }
        }

        /// <summary>
        /// The host lives as long as its application domain.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}

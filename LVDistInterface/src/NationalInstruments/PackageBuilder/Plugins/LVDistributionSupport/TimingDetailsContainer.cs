using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
    /// <summary>
    /// This collects label and duration pairs for the setup steps that took measurable time.
    /// </summary>
    public sealed class TimingDetailsContainer
    {
        private IList<string[]> initializationDetails = new List<string[]>();

        private const double minimumTimeSpan = 0.01;

        public void Add(string text, Stopwatch stopwatch)
        {
            // Add stops the caller's stopwatch. The comparison is strict, so exactly 0.01 s is
            // dropped.
            stopwatch.Stop();
            // filter out very quick task(< 0.01 second) since they do not contribute to bottlenecking.
            if (stopwatch.Elapsed.TotalSeconds > minimumTimeSpan)
            {
                // Show the total seconds with hundredths
                var timeString = stopwatch.Elapsed.TotalSeconds.ToString("0.00", CultureInfo.InvariantCulture);

                var timingKeyValue = new[] { text, $"{timeString} s" };
                initializationDetails.Add(timingKeyValue);
            }
        }

        /// <summary>
        /// Clears the timing details.
        /// </summary>
        public void Clear()
        {
            initializationDetails.Clear();
        }

        /// <summary>
        /// Returns the key value pairs representing the timing details.
        /// </summary>
        public IEnumerable<IEnumerable<string>> Details => initializationDetails;
    }
}

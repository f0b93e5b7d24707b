using System.Collections.Generic;
using System.Threading;

namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// A rule a plugin checks on T during analysis.
    /// </summary>
    public interface IAnalysisRule<T>
    {
        /// <summary>
        /// Checks target; each fault found is one entry, which the analysis logs.
        /// </summary>
        IEnumerable<LogEntryPayload> Analyze(T target, CancellationToken token);
    }
}

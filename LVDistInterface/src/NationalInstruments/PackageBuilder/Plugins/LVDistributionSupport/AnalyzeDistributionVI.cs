/*
 * Wraps a call to the analysis VI through LVSupportVI. Projects, loose VIs and build options are
 * packed into a serializable input object, and the VI's messages are returned as one list of
 * strings. The call does not stop when the project check finds problems; callers judge success by
 * inspecting the errors list, which mixes errors and warnings.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
    sealed class AnalyzeDistributionVI : System.IDisposable
    {
        /// <summary>
        /// Name of the VI for which this wrapper is written.
        /// </summary>
        internal const string VIName = "AnalyzeDistribution.vi";

        private readonly LVInterop _lvInterop;
        /// <summary>
        /// Created in the constructor and released in Dispose. The LVInterop passed in is not
        /// disposed here.
        /// </summary>
        private readonly LVSupportVI _lVSupportVI;
        internal AnalyzeDistributionVI(string viPath, LVInterop lvInterop)
        {
            _lvInterop = lvInterop;
            _lVSupportVI = new LVSupportVI(viPath, _lvInterop);
        }

        internal void Call(LVProject[] projects, LVCodeFile[] looseVIs, BuildOptions options, out List<string> errors)
        {
            errors = new List<string>();
            var input = new Input_AnalyzeDistribution();
            // The shared errors list is handed to this helper before the VI runs. Anything it adds
            // therefore comes ahead of the VI's own analysis messages.
            VICallHelper.ValidateProjectsSourcePathExists(projects, errors);
            input.LVProjects = projects;
            input.LooseVIs = looseVIs;
            input.BuildOptions = options;

            // The VI is called even when the helper reported problems. Its messages are appended
            // in the order the VI returns them.
            _lVSupportVI.Call(input, out Output_AnalyzeDistribution output);
            errors.AddRange(output.AnalysisErrorsAndWarnings);
        }


        /// <summary>
        /// Serializable class representing inputs of AnalyzeDistribution.vi.
        /// </summary>
        [DataContract]
        private class Input_AnalyzeDistribution
        {
            [DataMember]
            public LVProject[] LVProjects { get; set; } = { };

            /// <summary>
            /// This member is a public field, whereas the others are properties; both carry
            /// DataMember.
            /// </summary>
            [DataMember]
            public LVCodeFile[] LooseVIs = { };

            [DataMember]
            public BuildOptions BuildOptions { get; set; }
        }

        /// <summary>
        /// Serializable class representing outputs of AnalyzeDistribution.vi.
        /// </summary>
        [DataContract]
        private class Output_AnalyzeDistribution
        {
            [DataMember]
            public string[] AnalysisErrorsAndWarnings { get; set; } = { };
        }

        /// <summary>
        /// Only the LVSupportVI is released; the LVInterop is left to its owner.
        /// </summary>
        public void Dispose()
        {
            _lVSupportVI?.Dispose();
        }
    }
}

/*
 * Wraps the support VI that lists a project's files and turns its two parallel output arrays into
 * LVCodeFile entries. The VI is called only when the project file exists on disk. Each returned
 * source path is classified by extension: a ".lvclass" entry becomes a class-member call with the
 * class path set, and every other entry becomes a plain VI call. A missing project gives a false
 * result, one error line and an empty file list.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using TS = NationalInstruments.TestStand.Interop.AdapterAPI;
using System.IO;
using NationalInstruments.PackageBuilder.Engine;

namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
    sealed class GetVIsInProjectVI : System.IDisposable
    {
        /// <summary>
        /// Name of the VI for which this wrapper is written.
        /// </summary>
        internal const string VIName = "GetDependenciesOfProject.vi";

        private readonly LVInterop _lvInterop;
        private readonly LVSupportVI _lVSupportVI;
        internal GetVIsInProjectVI(string viPath, LVInterop lvInterop)
        {
            _lvInterop = lvInterop;
            _lVSupportVI = new LVSupportVI(viPath, _lvInterop);
        }

        /// <summary>
        /// filesInProject and errors are always assigned, even on failure, so callers can use them
        /// without null checks.
        /// </summary>
        internal bool Call(string projectPath, out List<LVCodeFile> filesInProject, out List<string> errors)
        {
            bool status = true;
            filesInProject = new List<LVCodeFile>();
            var input = new Input_GetVIsInProject();
            errors = new List<string>();
            input.ProjectPath = projectPath;

            // When the project file is missing the VI is never called.
            if(File.Exists(projectPath))
            {
                _lVSupportVI.Call(input, out Output_GetVIsInProject output);
                // The arrays are read in step: entry i of VIPathsInProject belongs with entry i of
                // VISourcePaths. VIPathsInProject must hold at least as many entries as
                // VISourcePaths.
                for(int i=0; i<output.VISourcePaths.Length; i++)
                {
                    LVCodeFile VIInfo;
                    // Path.GetExtension keeps the leading dot, so ".lvclass" is the form compared.
                    // For "B.lvclass" the class branch is taken.
                    if (Path.GetExtension(output.VISourcePaths[i]).EqualsIgnoreCase(".lvclass"))
                    {
                        // For a class, the source path doubles as ClassPath. Destination, calling
                        // sequence and step id are empty, and IsExportedVi is false.
                        VIInfo = new LVCodeFile(TS.TellaVioCallTypes.TellaVioCallType_ClassMemberCall, output.VISourcePaths[i], output.VISourcePaths[i], "", output.VIPathsInProject[i], "", "", false);
                    }
                    else
                    {
                        // Plain VIs get an empty ClassPath and otherwise the same empty values as
                        // the class branch.
                        VIInfo = new LVCodeFile(TS.TellaVioCallTypes.TellaVioCallType_VI, output.VISourcePaths[i], "", "", output.VIPathsInProject[i], "", "", false);
                    }
                    filesInProject.Add(VIInfo);
                }
            }
            else
            {
                status = false;
                errors.Add(string.Format("File was not found: '{0}'.", projectPath));
            }
            return status;
        }


        /// <summary>
        /// Serializable class representing inputs of GetDependenciesOfProject.vi.
        /// </summary>
        [DataContract]
        private class Input_GetVIsInProject
        {
            [DataMember]
            public string ProjectPath { get; set; } = string.Empty;
        }

        /// <summary>
        /// Serializable class representing outputs of GetDependenciesOfProject.vi.
        /// </summary>
        [DataContract]
        private class Output_GetVIsInProject
        {
            /// <summary>
            /// Written by the VI in step with VISourcePaths.
            /// </summary>
            [DataMember]
            public string[] VIPathsInProject { get; set; } = {  };

            [DataMember]
            public string[] VISourcePaths { get; set; } = { };
        }

        public void Dispose()
        {
            _lVSupportVI?.Dispose();
        }
    }
}

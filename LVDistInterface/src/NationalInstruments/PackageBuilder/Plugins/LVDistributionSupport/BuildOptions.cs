/*
 * Plain option classes that describe a build and are sent to the support VIs inside their input
 * objects. Property initializers give the defaults used when a caller sets nothing, for example a
 * 64-bit build, the "SupportVIs" VI directory, and unused components, SSE optimization and unused
 * library members all enabled.
 */
using System.Runtime.Serialization;
namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
    public class BuildOptions
    {
        public BuildOptions()
        {
        }

        /// <summary>
        /// Arguments are assigned as given, so passing null replaces the empty-string default with
        /// null.
        /// </summary>
        public BuildOptions(string imageDirectory, string targetRootDirectory)
        {
            ImageDirectory = imageDirectory;
            TargetRootDirectory = targetRootDirectory;
        }

        /// <summary>
        /// Starts as an empty array rather than null, so an instance built with defaults has no
        /// exclusions.
        /// </summary>
        [DataMember] public string[] DirectoriesToExclude { get; set; } = new string[0];

        [DataMember] public bool Is64Bit { get; set; } = true;

        [DataMember] public string ViDirectory { get; set; } = "SupportVIs";

        [DataMember] public string ImageDirectory { get; set; } = string.Empty;

        [DataMember] public string NewPassword { get; set; } = string.Empty;

        [DataMember] public bool OutputPpls { get; set; }

        [DataMember] public bool CheckForBrokenVis { get; set; }

        [DataMember] public bool RemoveBlockDiagrams { get; set; }

        [DataMember] public bool ApplyNewPassword { get; set; }

        /// <summary>
        /// Each new BuildOptions gets its own nested option objects, so changing one instance's
        /// LVOptions does not affect another's.
        /// </summary>
        [DataMember] public LVOptions LVOptions { get; set; } = new LVOptions();

        [DataMember] public LVOptimizations LVOptimizations { get; set; } = new LVOptimizations();

        [DataMember] public PPLOptions PplOptions { get; set; } = new PPLOptions();
        [DataMember] public string TargetRootDirectory { get; set; } = string.Empty;
    }

    public class LVOptimizations
    {
        [DataMember] public bool MergeProjects { get; set; }

        /// <summary>
        /// Enabled by default, while MergeProjects stays false.
        /// </summary>
        [DataMember] public bool RemoveUnusedComponents { get; set; } = true;

        [DataMember] public bool SseOptimization { get; set; } = true;
    }

    public class LVOptions
    {
        [DataMember] public bool ExcludeViLib { get; set; }

        [DataMember] public bool ExcludeInstrLib { get; set; }

        [DataMember] public bool ExcludeUserLib { get; set; }

        [DataMember] public bool RemoveUnneededVis { get; set; }

        /// <summary>
        /// These two default to true; the other LVOptions flags default to false.
        /// </summary>
        [DataMember] public bool RemoveUnusedMembersOfProjectLibraries { get; set; } = true;

        [DataMember] public bool ModifyProjectAfterRemovingMembers { get; set; } = true;
    }
}

/*
 * Describes one LabVIEW code item to distribute. It adds a call type, class and project paths, and
 * the calling sequence and step to the source and destination paths of LVFile. Equality and
 * hashing cover the five call-site fields plus the base paths: the call type, the three paths
 * (compared with PathEquals) and the step id (compared case-sensitively). VIType, IsExportedVi and
 * the checksum and name members take no part in either.
 */
using System;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.TestStand.Interop.AdapterAPI;
using System.Runtime.Serialization;

namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
    [DataContract]
    public sealed class LVCodeFile : LVFile, System.IEquatable<LVCodeFile>
    {
        [DataMember]
        public TellaVioCallTypes CallType { get; private set; }

        [DataMember]
        public TellaVioVITypes VIType { get; private set; }

        [DataMember]
        public string ClassPath { get; private set; }

        [DataMember]
        public string PathInProject { get; private set; }

        [DataMember]
        public string CallingSequenceFilePath { get; private set; }

        [DataMember]
        public string CallingStepId { get; private set; }

        [DataMember]
        public bool IsExportedVi { get; private set; }

        /// <summary>
        /// The shorter constructors pass empty strings and false for the members they omit, so no
        /// path member starts out null.
        /// </summary>
        public LVCodeFile(TellaVioCallTypes callType, string sourcePath, string classPath, string destinationRelativePath)
            : this(callType, sourcePath, classPath, destinationRelativePath, string.Empty, string.Empty, string.Empty, false)
        {
        }

        public LVCodeFile(TellaVioCallTypes callType, string sourcePath, string classPath, string destinationRelativePath,
            string pathInProject) : this(callType, sourcePath, classPath, destinationRelativePath, pathInProject,
            string.Empty, string.Empty, false)
        {
        }

        /// <summary>
        /// No constructor sets these members. A constructed instance keeps the defaults here, for
        /// example FrontPanelChecksum -1 and empty strings. VIType likewise keeps its enum default.
        /// </summary>
        [DataMember]
        public string NewQualifiedName { get; private set; } = string.Empty;

        [DataMember]
        public int FrontPanelChecksum { get; private set; } = -1;

        [DataMember]
        public string PackedLibraryUrl { get; private set; } = string.Empty;

        [DataMember]
        public string ViSourceChecksum { get; private set; } = string.Empty;

        /// <summary>
        /// Null arguments become empty strings, so PathEquals in the equality check is never called
        /// on a null receiver for a constructed instance.
        /// </summary>
        public LVCodeFile(TellaVioCallTypes callType, string sourcePath, string classPath, string destinationRelativePath, string pathInProject, string callingSequenceFilePath, string callingStepId, bool isExportedVi) : base(sourcePath, destinationRelativePath)
        {
            CallType = callType;
            ClassPath = classPath ?? string.Empty;
            PathInProject = pathInProject ?? string.Empty;
            CallingSequenceFilePath = callingSequenceFilePath ?? string.Empty;
            CallingStepId = callingStepId ?? string.Empty;
            IsExportedVi = isExportedVi;
        }

        /// <summary>
        /// The own fields are checked first and the base paths second. A non-LVCodeFile argument
        /// yields null from the cast and is rejected there, before the base is consulted.
        /// </summary>
        protected override bool EqualsDerived(object obj)
        {
            LVCodeFile lvFileobj = obj as LVCodeFile;
            if(!ReferencesOrFieldsAreEqual(lvFileobj))
            {
                return false;
            }
            return base.EqualsDerived(obj);
        }

        /// <summary>
        /// Both Equals overloads end in EqualsDerived, so typed and untyped comparisons agree.
        /// </summary>
        public override bool Equals(object obj)
        {
            return EqualsDerived(obj);
        }

        /// <summary>
        /// base.Equals(LVFile) calls the virtual EqualsDerived, which lands back in the override
        /// here. The typed overload therefore still compares every field, not just the paths.
        /// </summary>
        public bool Equals(LVCodeFile other)
        {
            if(ReferenceEquals(this, other))
            {
                return true;
            }
            return base.Equals(other);
        }

        /// <summary>
        /// The three paths use PathEquals, while CallingStepId uses ordinal string equality, so two
        /// step ids that differ only in case are unequal.
        /// </summary>
        private bool ReferencesOrFieldsAreEqual(LVCodeFile other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            if (other is null)
            {
                return false;
            }
            if(CallType != other.CallType ||
            !ClassPath.PathEquals(other.ClassPath) ||
            !PathInProject.PathEquals(other.PathInProject) ||
            !CallingSequenceFilePath.PathEquals(other.CallingSequenceFilePath) ||
            !string.Equals(CallingStepId, other.CallingStepId))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Folds the base hash and each compared field in with a multiply-then-XOR step inside
        /// unchecked, so overflow wraps instead of throwing. Paths are hashed with
        /// OrdinalIgnoreCase and the step id with the default case-sensitive string hash, matching
        /// how each field is compared.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var result = -2128831035;
                result = (result * 16777619) ^ base.GetHashCode();
                result = (result * 16777619) ^ CallType.GetHashCode();
                result = (result * 16777619) ^ (ClassPath != null ? StringComparer.OrdinalIgnoreCase.GetHashCode(ClassPath) : 0);
                result = (result * 16777619) ^ (PathInProject != null ? StringComparer.OrdinalIgnoreCase.GetHashCode(PathInProject) : 0);
                result = (result * 16777619) ^ (CallingSequenceFilePath != null ? StringComparer.OrdinalIgnoreCase.GetHashCode(CallingSequenceFilePath) : 0);
                result = (result * 16777619) ^ (CallingStepId != null ? CallingStepId.GetHashCode() : 0);

                return result;
            }
        }
    }
}

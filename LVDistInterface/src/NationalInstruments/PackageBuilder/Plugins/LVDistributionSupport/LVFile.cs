/*
 * Abstract base for distributable files, holding a source path and a destination relative path.
 * Equality goes through the virtual EqualsDerived, so each subclass checks its own fields and then
 * calls down to these path checks. Because of that, the operators and both Equals overloads all
 * give the same answer.
 */
using System;
using NationalInstruments.PackageBuilder.Engine;
using System.Runtime.Serialization;

namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
    [DataContract]
    public abstract class LVFile
    {
        protected LVFile(string sourcePath, string destinationRelativePath)
        {
            // Nulls become empty strings so later PathEquals calls have a non-null receiver.
            SourcePath = sourcePath ?? string.Empty;
            DestinationRelativePath = destinationRelativePath ?? string.Empty;
        }

        [DataMember]
        public string SourcePath { get; private set; }

        [DataMember]
        public string DestinationRelativePath { get; private set; }

        /// <summary>
        /// The cast yields null for any object that is not an LVFile, and a null argument compares
        /// unequal.
        /// </summary>
        protected virtual bool EqualsDerived(object obj)
        {
            LVFile lvFileobj = obj as LVFile;
            return ReferencesOrFieldsAreEqual(lvFileobj);
        }

        /// <summary>
        /// Private, so each subclass has its own method of this name and reaches this one only
        /// through base.EqualsDerived.
        /// </summary>
        private bool ReferencesOrFieldsAreEqual(LVFile other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            if (other is null)
            {
                return false;
            }
            // Both paths must match under PathEquals.
            return SourcePath.PathEquals(other.SourcePath) && DestinationRelativePath.PathEquals(other.DestinationRelativePath);
        }

        public bool Equals(LVFile other)
        {
            return EqualsDerived(other);
        }

        public override bool Equals(object obj)
        {
            return EqualsDerived(obj);
        }

        /// <summary>
        /// Both paths are folded in with a case-insensitive ordinal hash, starting from a fixed
        /// seed and wrapping on overflow. A null path adds 0.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var result = -2128831035;
                result = (result * 16777619) ^ (SourcePath != null ? StringComparer.OrdinalIgnoreCase.GetHashCode(SourcePath) : 0);
                result = (result * 16777619) ^
                         (DestinationRelativePath != null ? StringComparer.OrdinalIgnoreCase.GetHashCode(DestinationRelativePath) : 0);

                return result;
            }
        }

        /// <summary>
        /// Inside this class, Equals(left, right) resolves to the static object.Equals. It returns
        /// true for two nulls, false when exactly one is null, and otherwise calls the virtual
        /// Equals of left.
        /// </summary>
        public static bool operator ==(LVFile left, LVFile right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(LVFile left, LVFile right)
        {
            return !Equals(left, right);
        }
        /// <summary>
        /// This overload lets an LVFile be compared with a value typed as object, using the same
        /// static object.Equals route.
        /// </summary>
        public static bool operator ==(LVFile left, object right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(LVFile left, object right)
        {
            return !Equals(left, right);
        }
    }
}

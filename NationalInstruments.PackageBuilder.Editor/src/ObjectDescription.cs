namespace NationalInstruments.PackageBuilder.Editor
{
    /// <summary>
    /// Used by the properties grid to show descriptions of items.
    /// </summary>
    public class ObjectDescription : System.IComparable
    {
        // Prevent use of this class as a free form description.
        private readonly SelectableObjectType _selectableObjectType;

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectDescription"/> class with the specified type.
        /// </summary>
        /// <param name="selectableObjectType">The object type to describe.</param>
        public ObjectDescription(SelectableObjectType selectableObjectType)
        {
            // The type is fixed at construction. Equality, ordering and hashing all use it, so an
            // instance can serve as a stable key.
            _selectableObjectType = selectableObjectType;
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            // The text is for display only. Distribution, Package and PackageInstallerProduct all
            // show "Package", yet they stay unequal because comparison uses the enum value, not
            // the text.
            switch (_selectableObjectType)
            {
                case SelectableObjectType.InputItem:
                    return "Input Item";
                case SelectableObjectType.DistributionItem:
                    return "Distribution Item";
                case SelectableObjectType.Directory:
                    return "Directory";
                case SelectableObjectType.Document:
                    return "File";
                case SelectableObjectType.Distribution:
                    return "Package";
                case SelectableObjectType.SourceDistribution:
                    return "Source Distribution";
                case SelectableObjectType.Package:
                    return "Package";
                case SelectableObjectType.Product:
                    return "Product";
                case SelectableObjectType.LocalFeedProduct:
                    return "Local Repository Product";
                case SelectableObjectType.PackageInstallerProduct:
                    return "Package";
                case SelectableObjectType.OnDiskInstallerProduct:
                    return "Installer Product";
                case SelectableObjectType.DistributionDependency:
                    return "Dependency";
                case SelectableObjectType.Feed:
                    return "Installer or Local Repository";
                case SelectableObjectType.LocalFeed:
                    return "Local Repository";
                case SelectableObjectType.SystemLinkFeed:
                    return "SystemLink Feed";
                case SelectableObjectType.PackageInstaller:
                    return "Package Installer";
                case SelectableObjectType.LinkedShortcut:
                    return "Shortcut";
            }
            // Any value not listed above shows as an empty string.
            return string.Empty;
        }

        /// <summary>
        /// Compares the current instance with another based on the given object type.
        /// </summary>
        /// <param name="obj">An object to compare with this instance.</param>
        /// <returns>
        /// A value that indicates the relative order of the objects being compared. The return value has the following meanings:
        /// Value
        /// Meaning
        /// Less than zero
        /// This instance precedes <paramref name="obj"/> in the sort order.
        /// Zero
        /// This instance occurs in the same position in the sort order as <paramref name="obj"/>.
        /// Greater than zero
        /// This instance follows <paramref name="obj"/> in the sort order.
        /// </returns>
        public int CompareTo(object obj)
        {
            // obj must be a non-null ObjectDescription: another type fails the cast, and null
            // fails on the field access. The order follows the enum's underlying values.
            var that = (ObjectDescription)obj;
            return _selectableObjectType.CompareTo(that._selectableObjectType);
        }

        /// <summary>
        /// Returns if the two are equal.
        /// </summary>
        /// <param name="obj">The value to be compared.</param>
        /// <returns>True if the two are equal.</returns>
        public override bool Equals(object obj)
        {
            var that = obj as ObjectDescription;
            if (that == null) return false;

            return Equals(that);
        }

        /// <summary>
        /// Returns if the two are equal.
        /// </summary>
        /// <param name="other">The value to be compared.</param>
        /// <returns>True if the two are equal.</returns>
        protected bool Equals(ObjectDescription other)
        {
            // A null other gives false, because the enum is then compared with a null Nullable.
            return _selectableObjectType == other?._selectableObjectType;
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>A hash code for the current <see cref="T:System.Object"/>.</returns>
        public override int GetHashCode()
        {
            // The enum value is also what Equals compares, so equal instances always hash alike.
            return (int)_selectableObjectType;
        }

        /// <summary>
        /// Two are equal.
        /// </summary>
        /// <param name="left">The left hand value.</param>
        /// <param name="right">The right hand value.</param>
        /// <returns>True if they are equal.</returns>
        public static bool operator ==(ObjectDescription left, ObjectDescription right)
        {
            // ReferenceEquals avoids calling this operator again. Two nulls are equal; null and an
            // instance are not.
            if (ReferenceEquals(left, null)) return ReferenceEquals(right, null);
            return left.Equals(right);
        }
        /// <summary>
        /// Two are not equal.
        /// </summary>
        /// <param name="left">The left hand value.</param>
        /// <param name="right">The right hand value.</param>
        /// <returns>True if they are not equal.</returns>
        public static bool operator !=(ObjectDescription left, ObjectDescription right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Returns if the left is lesser than the right.
        /// </summary>
        /// <param name="left">The left hand value.</param>
        /// <param name="right">The right hand value.</param>
        /// <returns>True if the left is lesser than the right</returns>
        public static bool operator <(ObjectDescription left, ObjectDescription right)
        {
            // Null sorts before every instance: null < x holds for any non-null x, and null < null
            // is false.
            return left is null ? !(right is null) : left.CompareTo(right) < 0;
        }

        /// <summary>
        /// Returns if the left is less than or equal to the right.
        /// </summary>
        /// <param name="left">The left hand value.</param>
        /// <param name="right">The right hand value.</param>
        /// <returns>True if the left is less than or equal to the right</returns>
        public static bool operator <=(ObjectDescription left, ObjectDescription right)
        {
            // A null left is always less than or equal, since null sorts first.
            return left is null || left.CompareTo(right) <= 0;
        }

        /// <summary>
        /// Returns if the left is greater than the right.
        /// </summary>
        /// <param name="left">The left hand value.</param>
        /// <param name="right">The right hand value.</param>
        /// <returns>True if the left is greater than the right</returns>
        public static bool operator >(ObjectDescription left, ObjectDescription right)
        {
            // A null left is never greater.
            return !(left is null) && left.CompareTo(right) > 0;
        }

        /// <summary>
        /// Returns if the left is greater than or equal to the right.
        /// </summary>
        /// <param name="left">The left hand value.</param>
        /// <param name="right">The right hand value.</param>
        /// <returns>True if the left is greater than or equal to the right</returns>
        public static bool operator >=(ObjectDescription left, ObjectDescription right)
        {
            // A null left is greater than or equal only to another null.
            return left is null ? right is null : left.CompareTo(right) >= 0;
        }
    }
}

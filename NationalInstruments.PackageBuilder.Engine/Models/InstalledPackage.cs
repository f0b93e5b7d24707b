/*
 * Reads a package from a dictionary of control fields. The constructor copies each field into the
 * matching package property, splits the maintainer and description fields, reads yes flags, and
 * parses each relation field into relationships made by the supplied factory. GetField turns a
 * missing or empty field into null. Most absent values therefore reach the properties as null, but
 * the maintainer name and the synopsis fall back to empty strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// A package the package manager reports installed on this machine, read from its control
    /// fields (the fields a package build writes). Unlike a package of the solution, it may be a
    /// legacy product or hidden from the user, as its fields say.
    /// </summary>
    internal class InstalledPackage : Package, IPackage
    {
        /// <summary>
        /// Matches one relationship entry: a name with no spaces or '(', then an optional
        /// parenthesized operator and version. For example, "foo (&gt;= 1.2)" gives name foo,
        /// operator "&gt;=" and version 1.2, while "foo" alone has no version group.
        /// </summary>
        private static readonly Regex RelationshipPattern = new Regex(@"^\s*(?<name>[^\s(]+)\s*(\(\s*(?<operator>[<>=]*)\s*(?<version>[^)\s]+)\s*\))?\s*$");

        /// <summary>
        /// The base gets the DisplayName field as the name, or the Package field when DisplayName
        /// is missing or empty.
        /// </summary>
        public InstalledPackage(IReadOnlyDictionary<string, string> fields, IPluginManager pluginManager, PackageRelationship.Factory packageRelationshipFactory)
            : base(GetField(fields, "DisplayName") ?? GetField(fields, "Package"), null, pluginManager)
        {
            PackageName = GetField(fields, "Package");
            Version = GetField(fields, "Version");
            Architecture = GetField(fields, "Architecture");
            DisplayVersion = GetField(fields, "DisplayVersion");
            Section = GetField(fields, "Section");
            Homepage = GetField(fields, "Homepage");
            var maintainer = GetField(fields, "Maintainer") ?? string.Empty;
            // With no '<' the whole field is the name and the email is null. Otherwise the name is
            // the trimmed text before '<' and the email is the text after it, with a trailing '>'
            // removed.
            var emailStart = maintainer.IndexOf('<');
            MaintainerName = emailStart < 0 ? maintainer : maintainer.Substring(0, emailStart).Trim();
            MaintainerEmail = emailStart < 0 ? null : maintainer.Substring(emailStart + 1).TrimEnd('>').Trim();
            // The first line of the description is the synopsis.
            var description = (GetField(fields, "Description") ?? string.Empty).Split(new[] { '\n' }, 2);
            Synopsis = description[0];
            Description = description.Length > 1 ? description[1] : null;
            RequiresImmediateReboot = GetFlag(fields, "RequiresImmediateReboot");
            Runtime = GetFlag(fields, "Runtime");
            StoreProduct = GetFlag(fields, "StoreProduct");
            LegacyProduct = GetFlag(fields, nameof(LegacyProduct));
            UserVisible = GetFlag(fields, nameof(UserVisible));
            // Each Relation name is used as a field name, so the Depends, Recommends and Suggests
            // fields each produce relationships of that kind.
            foreach (Relation relation in Enum.GetValues(typeof(Relation)))
            {
                foreach (var entry in (GetField(fields, relation.ToString()) ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var match = RelationshipPattern.Match(entry);
                    // Entries the pattern rejects, such as "a b" or a blank entry between commas,
                    // are dropped without any log.
                    if (!match.Success)
                    {
                        continue;
                    }
                    var version = match.Groups["version"].Success ? match.Groups["version"].Value : null;
                    // Only the operator "=" gives Constraint.Exact; ">=", any other operator or no
                    // operator gives Constraint.Always.
                    var relationship = packageRelationshipFactory(match.Groups["name"].Value, match.Groups["operator"].Value == "=" ? Constraint.Exact : Constraint.Always, version);
                    relationship.Relation = relation;
                    AddPackageRelationship(relationship);
                }
            }
        }

        /// <summary>
        /// The class lists IPackage again, so calls through IPackage read these constructor-set
        /// values rather than the base's members.
        /// </summary>
        public new bool LegacyProduct { get; }

        public new bool UserVisible { get; }

        private static string GetField(IReadOnlyDictionary<string, string> fields, string name)
        {
            return fields.TryGetValue(name, out var value) && value.Length > 0 ? value : null;
        }

        private static bool GetFlag(IReadOnlyDictionary<string, string> fields, string name)
        {
            return (GetField(fields, name) ?? string.Empty).EqualsIgnoreCase("yes");
        }
    }
}

/*
 * Splits the solution's distributions into groups that are built together and runs analysis and
 * builds over those groups. DistributionGroups is recomputed on every read and stores its result
 * in _distributionGroups. An unchanged group therefore keeps its object identity across reads.
 * Analysis logs field validation errors for each distribution, then the plugins' analysis-rule
 * results, and counts errors and warnings. The "All" methods handle one group at a time, in group
 * order, awaiting each before starting the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace NationalInstruments.PackageBuilder.Engine.Models
{
    public partial class Solution
    {
        /// <summary>
        /// Holds the groups from the last read of DistributionGroups, so the next read can reuse
        /// them. It starts empty, so the first read creates every group.
        /// </summary>
        private IReadOnlyList<IDistributionGroup> _distributionGroups = new IDistributionGroup[0];

        /// <summary>
        /// The distributions joined through relationships to the solution's packages are built
        /// together: one group for each such set, in the order of Distributions. A group keeps
        /// being the same object while its distributions stay the same.
        /// </summary>
        public IEnumerable<IDistributionGroup> DistributionGroups
        {
            get
            {
                var remaining = Distributions.ToList();
                var groups = new List<IDistributionGroup>();
                while (remaining.Count > 0)
                {
                    // Each pass takes the first remaining distribution and grows its group to a
                    // closure: every new member is scanned against the rest in either direction.
                    // For example, with A, B, C, D where C's relationship points at A, the groups
                    // are [A, C], [B], [D].
                    var members = new List<IDistribution> { remaining[0] };
                    remaining.RemoveAt(0);
                    for (var i = 0; i < members.Count; i++)
                    {
                        var related = remaining.Where(distribution => IsRelated(members[i], distribution) || IsRelated(distribution, members[i])).ToList();
                        members.AddRange(related);
                        remaining.RemoveAll(related.Contains);
                    }
                    // The closure adds members in discovery order, so they are re-sorted by their
                    // position in Distributions. This makes SequenceEqual against an earlier group
                    // match whatever order they were found in.
                    members = members.OrderBy(Distributions.IndexOf).ToList();
                    groups.Add(_distributionGroups.FirstOrDefault(group => group.Distributions.SequenceEqual(members)) ?? new DistributionGroup(members));
                }
                _distributionGroups = groups;
                return groups;
            }
        }

        /// <summary>
        /// Null for a distribution that is not one of the solution's.
        /// </summary>
        public IDistributionGroup GetDistributionGroup(IDistribution distribution)
        {
            // Each call rebuilds every group via the DistributionGroups getter and refreshes the
            // stored groups as a side effect.
            return DistributionGroups.FirstOrDefault(group => group.Distributions.Contains(distribution));
        }

        /// <summary>
        /// Checks the group's distributions with the checks the properties pane makes on their
        /// values and runs the plugins' analysis rules on the group, logging each fault found.
        /// </summary>
        public Task AnalyzeAsync(IDistributionGroup distributionGroup, CancellationToken token)
        {
            // Runs the analysis on a thread-pool thread, so its logging happens off the caller's
            // thread.
            return Task.Run(() => Analyze(distributionGroup, token));
        }

        public async Task AnalyzeAllDistributionGroupsAsync(CancellationToken token)
        {
            // The groups are computed once, up front, and analyzed one after another; a
            // cancellation or exception stops the remaining groups.
            foreach (var distributionGroup in DistributionGroups)
            {
                await AnalyzeAsync(distributionGroup, token);
            }
        }

        public async Task BuildAllDistributionGroupsAsync(CancellationToken token)
        {
            foreach (var distributionGroup in DistributionGroups)
            {
                await _builder.BuildAsync(distributionGroup, token);
            }
        }

        private static bool IsRelated(IDistribution distribution, IDistribution other)
        {
            // Only a package can relate, and only to a distribution its relationships reference as
            // a solution package, matched by reference.
            return distribution is IPackage package && package.PackageRelationships.Any(relationship => relationship.Package == other);
        }

        private void Analyze(IDistributionGroup distributionGroup, CancellationToken token)
        {
            var names = string.Join(", ", distributionGroup.Distributions.Select(distribution => distribution.Name));
            _logger.Info($"Analyzing {names}.", Operation.Analysis);
            var faults = 0;
            // Every entry is logged, but only Error and Warning entries add to the fault count;
            // Info entries do not.
            void Report(LogEntryPayload entry)
            {
                _logger.Log(entry, Operation.Analysis);
                faults += entry.Level == LogLevel.Error || entry.Level == LogLevel.Warning ? 1 : 0;
            }
            try
            {
                foreach (var distribution in distributionGroup.Distributions)
                {
                    // Cancellation is checked before each distribution's validation; plugin rules
                    // get the token and decide for themselves when to observe it.
                    token.ThrowIfCancellationRequested();
                    foreach (var error in GetValidationErrors(distribution))
                    {
                        Report(new LogEntryPayload(LogLevel.Error, error));
                    }
                }
                PluginManager.ForEachPlugin(_pluginManager, plugin =>
                {
                    foreach (var rule in plugin.GetAnalysisRules())
                    {
                        foreach (var entry in rule.Analyze(distributionGroup, token))
                        {
                            Report(entry);
                        }
                    }
                });
            }
            catch (OperationCanceledException)
            {
                // The warning is logged and the exception rethrown, so the returned task ends
                // cancelled and the summary line is skipped.
                _logger.Warn($"The analysis of {names} was cancelled.", Operation.Analysis);
                throw;
            }
            _logger.Info($"The analysis of {names} found {faults} faults.", Operation.Analysis);
        }

        /// <summary>
        /// What the properties pane would refuse in the distribution's values, each error named by
        /// the distribution and the value.
        /// </summary>
        private IEnumerable<string> GetValidationErrors(IDistribution distribution)
        {
            // Each check pairs a label with a message, where null means the value passed. Each ??
            // chain stops at the first validator that returns a message, so at most one error is
            // reported per value.
            var checks = new List<Tuple<string, string>>
            {
                Tuple.Create("Name", Validators.ValidateNonEmptyString(distribution.Name, false) ?? Validators.ValidateAsWindowsFileName(distribution.Name)
                    ?? Validators.ValidateUniqueName(distribution.Name, Distributions.Where(other => other != distribution).Select(other => other.Name)))
            };
            if (distribution is IPackage package)
            {
                checks.Add(Tuple.Create("Package name", Validators.ValidateNonEmptyString(package.PackageName, false)));
                // The deployable-version check runs only after the non-empty check has passed on
                // the trimmed version.
                checks.Add(Tuple.Create("Version", Validators.ValidateNonEmptyString(package.Version?.Trim(), false) ?? Validators.ValidateDeployableVersion(package.Version.Trim())));
                checks.Add(Tuple.Create("Display version", Validators.ValidateNonWhiteSpaceString(package.DisplayVersion)));
                checks.Add(Tuple.Create("Release notes", Validators.ValidateNonWhiteSpaceString(package.ReleaseNotes)));
                checks.Add(Tuple.Create("Synopsis", Validators.ValidateNonEmptyString(package.Synopsis, false)));
                checks.Add(Tuple.Create("Maintainer", Validators.ValidateNonEmptyString(package.MaintainerName, false)));
                checks.Add(Tuple.Create("Contact email", Validators.ValidateNonEmptyString(package.MaintainerEmail, false)));
                checks.AddRange(package.PackageRelationships.Select(relationship => Tuple.Create($"Relationship to {relationship.PackageName}",
                    Validators.ValidateNonEmptyString(relationship.Version) ?? Validators.ValidatePackageManagerVersion(relationship.Version))));
            }
            // Items are labelled by their destination relative path. The path-length check gets
            // that path's directory, or an empty string when there is none, together with the
            // item's name.
            checks.AddRange(distribution.DistributionItems.Select(item => Tuple.Create(item.DestinationRelativePath,
                Validators.ValidateNonEmptyString(item.Name) ?? Validators.ValidateAsWindowsFileName(item.Name)
                ?? Validators.ValidatePathLength(NiLongPath.GetDirectoryName(item.DestinationRelativePath) ?? string.Empty, item.Name))));
            // Each message is named by distribution and label; for example, distribution Pkg with
            // a failed Version check gives "Pkg, Version: " followed by the message.
            return checks.Where(check => check.Item2 != null).Select(check => $"{distribution.Name}, {check.Item1}: {check.Item2}");
        }
    }
}

/*
 * Each time Architecture is set, works out which target roots to add, which to remove and which
 * item moves follow. It picks one of two injected strategies and runs all three of its queries
 * over one snapshot of the mapper's root directories. The three results keep the last computation
 * until Architecture is set again. StringToArchitecture parses a stored architecture name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// Setting Architecture works out, among the mapper's target roots, the switch to that
    /// architecture from the other one: x64 through the any-to-64 strategy, x86 through the
    /// 64-to-any one.
    /// </summary>
    public class ArchitectureSwapper : IArchitectureSwapper
    {
        private readonly ITargetRootDirectoryMapper _targetRootDirectoryMapper;
        private readonly ISwap64ToAnyStrategy _swap64ToAnyStrategy;
        private readonly ISwapAnyTo64Strategy _swapAnyTo64Strategy;
        private PackageArchitecture _architecture;

        public ArchitectureSwapper(ITargetRootDirectoryMapper targetRootDirectoryMapper, ISwap64ToAnyStrategy swap64ToAnyStrategy, ISwapAnyTo64Strategy swapAnyTo64Strategy)
        {
            _targetRootDirectoryMapper = targetRootDirectoryMapper;
            _swap64ToAnyStrategy = swap64ToAnyStrategy;
            _swapAnyTo64Strategy = swapAnyTo64Strategy;
        }

        public PackageArchitecture Architecture
        {
            get => _architecture;
            set
            {
                _architecture = value;
                // Any value other than X64 picks the 64-to-any strategy, so setting X86 or any
                // other member yields the switch away from x64.
                IArchitectureSwapStrategy strategy = value == PackageArchitecture.X64 ? (IArchitectureSwapStrategy)_swapAnyTo64Strategy : _swap64ToAnyStrategy;
                // One copied list feeds all three queries, so they judge the same set of roots.
                var rootDirectories = _targetRootDirectoryMapper.RootDirectories.ToList();
                TargetsToAdd = strategy.GetTargetsToAdd(rootDirectories);
                TargetsToRemove = strategy.GetTargetsToRemove(rootDirectories);
                RequiredMoves = strategy.GetRequiredMoves(rootDirectories);
            }
        }

        /// <summary>
        /// Empty until Architecture is first set, like the two lists below.
        /// </summary>
        public IEnumerable<ITargetRootDirectory> TargetsToAdd { get; private set; } = Enumerable.Empty<ITargetRootDirectory>();

        public IEnumerable<ITargetRootDirectory> TargetsToRemove { get; private set; } = Enumerable.Empty<ITargetRootDirectory>();

        public IEnumerable<IRequiredTargetMove> RequiredMoves { get; private set; } = Enumerable.Empty<IRequiredTargetMove>();

        /// <summary>
        /// The architecture a PackageArchitecture name stands for, ignoring case, as a package
        /// stores it.
        /// </summary>
        public static PackageArchitecture StringToArchitecture(string architecture)
        {
            // For example, "x64" and "X64" both give PackageArchitecture.X64, while a name that is
            // no member throws ArgumentException.
            return (PackageArchitecture)Enum.Parse(typeof(PackageArchitecture), architecture, true);
        }
    }
}

/*
 * Checks the architecture swap strategies over four target roots: for a swap, each strategy lists
 * the roots to add, the roots to remove, and the moves that carry items from a removed root to a
 * remaining root with the same path. The same root array goes to every call, so each expectation
 * can be read against it.
 */
using System.Linq;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;
using Xunit;

namespace NationalInstruments.PackageBuilder.Engine.Tests
{
    public class ArchitectureSwapTests
    {
        /// <summary>
        /// ProgramFiles has no architecture. ProgramFiles64 differs from it only in the case of its
        /// path, and ProgramFiles32 has exactly its path. System64 has no root with a matching
        /// path.
        /// </summary>
        private static readonly TargetRootDirectory ProgramFiles = new TargetRootDirectory("ProgramFiles", @"C:\Program Files");
        private static readonly TargetRootDirectory ProgramFiles64 = new TargetRootDirectory("ProgramFiles_64", @"C:\PROGRAM FILES", PackageArchitecture.X64);
        private static readonly TargetRootDirectory System64 = new TargetRootDirectory("System_64", @"C:\Windows\System32", PackageArchitecture.X64);
        private static readonly TargetRootDirectory ProgramFiles32 = new TargetRootDirectory("ProgramFiles_32", @"C:\Program Files", PackageArchitecture.X86);
        private static readonly TargetRootDirectory[] Roots = { ProgramFiles, ProgramFiles64, System64, ProgramFiles32 };

        [Fact]
        public void StringToArchitectureReadsTheStoredNameIgnoringCase()
        {
            Assert.Equal(PackageArchitecture.X64, ArchitectureSwapper.StringToArchitecture("x64"));
            Assert.Equal(PackageArchitecture.X86, ArchitectureSwapper.StringToArchitecture(PackageArchitecture.X86.ToString()));
        }

        [Fact]
        public void Swap64ToAnyRemovesThe64BitRootsAndMovesTheirItemsToTheRootOfTheSamePath()
        {
            var strategy = new Swap64ToAnyStrategy();

            // Going to any architecture adds the X86 root and removes both X64 roots. Only
            // ProgramFiles64 is moved, to ProgramFiles, the root whose path differs only in case;
            // System64's items have no such root.
            Assert.Equal(new[] { ProgramFiles32 }, strategy.GetTargetsToAdd(Roots));
            Assert.Equal(new[] { ProgramFiles64, System64 }, strategy.GetTargetsToRemove(Roots));
            var move = Assert.Single(strategy.GetRequiredMoves(Roots));
            Assert.Same(ProgramFiles64, move.Source);
            Assert.Same(ProgramFiles, move.Destination);
        }

        [Fact]
        public void SwapAnyTo64AddsThe64BitRootsAndMovesTheItemsOfX86OnlyRoots()
        {
            var strategy = new SwapAnyTo64Strategy();

            // Going to X64 adds both X64 roots and removes the X86 root, whose items move to
            // ProgramFiles at the same path.
            Assert.Equal(new[] { ProgramFiles64, System64 }, strategy.GetTargetsToAdd(Roots));
            Assert.Equal(new[] { ProgramFiles32 }, strategy.GetTargetsToRemove(Roots));
            var move = Assert.Single(strategy.GetRequiredMoves(Roots));
            Assert.Same(ProgramFiles32, move.Source);
            Assert.Same(ProgramFiles, move.Destination);
        }
    }
}

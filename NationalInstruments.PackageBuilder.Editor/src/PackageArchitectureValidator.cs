/*
 * Decides whether a package can switch to a given architecture by gathering two kinds of conflict:
 * non-empty root directories that the item tree reports as incompatible, and custom executes whose
 * root is not visible on that architecture. Each kind adds one paragraph to the message, and null
 * means the switch is allowed.
 */
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.PackageBuilder.Editor.ViewModels;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor
{
    public class PackageArchitectureValidator : IPackageArchitectureValidator
    {
        private readonly IDistributionItemsTreeViewModel _itemsTree;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="PackageArchitectureValidator"/> class.
        /// </summary>
        /// <param name="itemsTree">The tree of distribution items to check.</param>
        public PackageArchitectureValidator(IDistributionItemsTreeViewModel itemsTree)
        {
            _itemsTree = itemsTree;
        }

        /// <inheritdoc cref="IPackageArchitectureValidator.ValidateArchitecture"/>
        public string ValidateArchitecture(PackageArchitecture architecture)
        {
            // Only roots with children count, so an empty incompatible root does not block the
            // switch.
            var incompatibleItems = _itemsTree.GetIncompatibleItems(architecture).Where(x =>x.HasChildren).ToList();

            var errorMessage = new List<string>();

            if (incompatibleItems.Any())
            {
                // Items A and B give "\n\tA\n\tB\n", one tab-indented name per line.
                var items = $"\n\t{string.Join("\n\t", incompatibleItems.Select(x => x.Name))}\n";
                errorMessage.Add("Please remove items from the 64-bit root directories: {0}".FormatUserText(items));
            }

            // The direct cast throws InvalidCastException if the tree's distribution is not a
            // package view model.
            var incompatibleCustomExecutes = ((IPackageViewModel)_itemsTree.DistributionViewModel)
                .CustomExecutes.Where(x => !x.Root.IsVisibleOn(architecture)).ToList();
            if (incompatibleCustomExecutes.Any())
            {
                var customExecutes = $"\n\t{string.Join("\n\t", incompatibleCustomExecutes.Select(x => x.Root.LogicalName).Distinct())}\n";
                errorMessage.Add("Please update custom executes to use root directories that are not 64-bit specific: {0}".FormatUserText(customExecutes));
            }

            return !errorMessage.Any() ? null : "Cannot switch the architecture value due to the following:\n\n{0}".FormatUserText(string.Join("\n", errorMessage));
        }
    }
}

/*
 * Builds the second line of a drag-drop hint in the custom tree from the TargetRecord and
 * SelectedRecords kept by the base converter. Dropping source items on a connected distribution
 * item reports how many distinct items are already in a package and how many are missing on disk.
 * Dropping distribution items on a distribution item reports how many are skipped for duplicate
 * names. Any other drop shows the target's name, and null means there is nothing to add.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using NationalInstruments.PackageBuilder.Editor.ViewModels;
using NationalInstruments.PackageBuilder.Engine;

namespace NationalInstruments.PackageBuilder.Editor.Views
{
    public class CustomTreeDropDetailConverter : CustomTreeDragDropHintMultiValueConverter
    {
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The base result is discarded; the call must come first because the checks below read
            // TargetRecord and SelectedRecords from the base class.
            base.Convert(values, targetType, parameter, culture);

            // An empty selection passes All, so it takes this branch when the target is connected.
            // A disconnected target with source items falls through to the next check, which fails
            // unless every selected record is a distribution item.
            if (TargetRecord is IDistributionItemViewModel && SelectedRecords.All(s => s is ISourceItemViewModel) && ((IDistributionItemViewModel)TargetRecord).Connected)
            {
                return GetDropSourceItemInDistributionDetailString();
            }
            if (TargetRecord is IDistributionItemViewModel && SelectedRecords.All(s => s is IDistributionItemViewModel))
            {
                return GetDropWithinDistributionEditorDetailString();
            }

            return TargetRecord?.Name;
        }

        private string GetDropSourceItemInDistributionDetailString()
        {
            // Selected trees are flattened and reduced to one node per AbsolutePath, keeping the
            // first. A file selected both directly and through its folder therefore counts once.
            // ToArray stops the queries below from re-running the flattening.
            var dropSourceItems = PaneUtilities
                .GetFlattenedListOfTreeNodes(SelectedRecords.Cast<ISourceItemViewModel>())
                .Cast<ISourceItemViewModel>()
                .GroupBy(t => t.AbsolutePath)
                .Select(g => g.First())
                .ToArray();
            var alreadyInDistribution = dropSourceItems.Where(t => t.IsInDistribution);
            var canBeDropped = dropSourceItems.Except(alreadyInDistribution);
            var alreadyInDistributionCount = alreadyInDistribution.Count();
            // Only items not already in a package are checked for IsMissing, so a missing item
            // that is also in a package counts only under "already in a package".
            var missingItemsCount = canBeDropped.Count(t => t.IsMissing);
            var resultTextBuilder = new StringBuilder();
            if (alreadyInDistributionCount > 0)
            {
                resultTextBuilder.Append(
                    StringExtensions.FormatUserText("{0} {1} already in a package", alreadyInDistributionCount, CustomTreeDragDropHintConverter.GetItemString(alreadyInDistributionCount)));
            }
            if (missingItemsCount > 0)
            {
                // The line break goes in only when both messages are present.
                if (resultTextBuilder.Length != 0)
                {
                    resultTextBuilder.AppendLine();
                }
                resultTextBuilder.Append(
                    StringExtensions.FormatUserText("{0} {1} excluded since not found on disk", missingItemsCount, CustomTreeDragDropHintConverter.GetFileString(missingItemsCount)));
            }

            return resultTextBuilder.Length > 0
                       ? resultTextBuilder.ToString()
                       : null;
        }

        private string GetDropWithinDistributionEditorDetailString()
        {
            var target = TargetRecord as IDistributionItemViewModel;

            // Without children there is nothing to compare names against, so no detail is shown.
            if (target.Children == null)
            {
                return null;
            }
            var skipCount = GetDropWithinDisDistributionEditorCount(target);
            if (skipCount == 1)
            {
                return "1 item with duplicate name excluded";
            }
            if (skipCount > 1)
            {
                return StringExtensions.FormatUserText("{0} items with duplicate names excluded", skipCount);
            }
            return null;
        }

        private int GetDropWithinDisDistributionEditorCount(IDistributionItemViewModel target)
        {
            var duplicateSelectedItemNames = SelectedRecords.Select(x => x.Name).Distinct(StringComparer.OrdinalIgnoreCase).ToArray();

            // Figure out if intersecting duplicate names are being skipped during the drop onto a distribution item.
            var conflicts = target.Children.Select(x => x.Name).Intersect(
                duplicateSelectedItemNames,
                StringComparer.OrdinalIgnoreCase);

            // Count of skipped items is the duplicates within the selection plus the names that
            // clash with the target's children. Example: selected A, a, B gives 3 records and 2
            // distinct names; a child named b adds 1 conflict, so 3 - 2 + 1 = 2.
            return SelectedRecords.Count() - duplicateSelectedItemNames.Length + conflicts.Count();
        }

    }
}

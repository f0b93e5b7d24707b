using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using NationalInstruments.PackageBuilder.Editor.ViewModels;
using NationalInstruments.PackageBuilder.Engine;

namespace NationalInstruments.PackageBuilder.Editor.Views
{
    /// <summary>
    /// Returning the instance itself lets a derived converter be written inline in XAML as a markup
    /// extension instead of being declared as a resource first.
    /// </summary>
    public abstract class CustomTreeDragDropHintConverterMarkupExtension : MarkupExtension
    {
        /// <inheritdoc />
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }

    /// <summary>
    /// Custom display messaging for distribution management
    /// </summary>
    public abstract class CustomTreeDragDropHintConverter : CustomTreeDragDropHintConverterMarkupExtension, IValueConverter
    {
        /// <inheritdoc />
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unless a derived class overrides it, the binding falls back to its own default value
            // rather than showing a converted result.
            return DependencyProperty.UnsetValue;
        }

        /// <inheritdoc />
        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }

        /// <summary>
        /// Returns the singular package string if the count is exactly one. Otherwise, the plural.
        /// </summary>
        /// <param name="count">The number of distributions.</param>
        /// <returns>The singular string if the count is one. Otherwise, the plural.</returns>
        protected static string GetDistributionString(int count)
        {
            return (count == 1) ? "package" : "packages";
        }

        /// <summary>
        /// Returns the singular file string if the count is exactly one. Otherwise, the plural.
        /// </summary>
        /// <param name="count">The number of files.</param>
        /// <returns>The singular string if the count is one. Otherwise, the plural.</returns>
        protected static string GetFileString(int count)
        {
            return (count == 1) ? "file" : "files";
        }

        /// <summary>
        /// Returns the singular item string if the count is exactly one. Otherwise, the plural.
        /// </summary>
        /// <param name="count">The number of items.</param>
        /// <returns>The singular string if the count is one. Otherwise, the plural.</returns>
        protected static string GetItemString(int count)
        {
            return (count == 1) ? "item" : "items";
        }

        /// <summary>
        /// Returns the singular directory string if the count is exactly one. Otherwise, the plural.
        /// </summary>
        /// <param name="count">The number of directories.</param>
        /// <returns>The singular string if the count is one. Otherwise, the plural.</returns>
        protected static string GetDirectoryString(int count)
        {
            return (count == 1) ? "directory" : "directories";
        }

        /// <summary>
        /// Returns the singular relationship string if the count is exactly one. Otherwise, the plural.
        /// </summary>
        /// <param name="count">The number of relationships.</param>
        /// <returns>The singular string if the count is one. Otherwise, the plural.</returns>
        protected static string GetRelationshipString(int count)
        {
            return (count == 1) ? "relationship" : "relationships";
        }

        /// <summary>
        /// Sets the count and content to be logged when performing custom drag and drop.
        /// </summary>
        /// <param name="treeNodeViewModels">The tree node view models to log.</param>
        /// <param name="count">The total number of the tree node view models.</param>
        /// <param name="content">The string representation of the tree node view models.</param>
        protected static void SetCountAndContent(IEnumerable<ITreeNodeViewModel> treeNodeViewModels, ref int count, ref string content)
        {
            // Source items are counted by distinct absolute path with virtual items skipped, so
            // several nodes for the same path count once. A mix of directories and files keeps the
            // caller's item wording but still takes the new count.
            if (treeNodeViewModels.All(t => t is ISourceItemViewModel))
            {
                count = (from t in treeNodeViewModels.Cast<ISourceItemViewModel>() where !t.IsVirtual group t by t.AbsolutePath).Count();

                if (treeNodeViewModels.All(t => t is ISourceDirectoryItemViewModel))
                {
                    content = GetDirectoryString(count);
                }
                else if (treeNodeViewModels.All(t => !(t is ISourceDirectoryItemViewModel)))
                {
                    content = GetFileString(count);
                }
            }
            else if (treeNodeViewModels.All(t => t is IDistributionItemViewModel))
            {
                if (treeNodeViewModels.All(t => t is IDistributionDirectoryItemViewModel))
                {
                    content = GetDirectoryString(count);
                }
                else if (treeNodeViewModels.All(t => t is IDistributionFileItemViewModel))
                {
                    content = GetFileString(count);
                }
            }
            else
            {
                if (treeNodeViewModels.All(t => t is IDistributionViewModel))
                {
                    content = GetDistributionString(count);
                }
                else if (treeNodeViewModels.All(t => t is IPackageRelationshipViewModel))
                {
                    content = GetRelationshipString(count);
                }
            }
        }
    }

    /// <summary>
    /// Converts what is being dragged to a user readable string
    /// </summary>
    public class CustomTreeDragHeaderConverter : CustomTreeDragDropHintConverter
    {
        /// <inheritdoc />
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var selection = value as IEnumerable<object>;
            var nodes = selection?.Cast<ITreeNodeViewModel>();

            // A null value makes nodes null, so Count throws here; only the detail converter
            // guards against a null selection.
            int count = nodes.Count();

            // A single dragged node is named rather than counted, so the second placeholder is
            // left empty.
            if (count == 1)
            {
                return StringExtensions.FormatUserText(
                    "Dragging {0} {1}",
                    nodes.First().Name,
                    string.Empty);
            }

            // The generic noun is the fallback for a mixed selection that SetCountAndContent does
            // not recognise.
            var content = GetItemString(count);

            SetCountAndContent(nodes, ref count, ref content);

            return StringExtensions.FormatUserText(
                "Dragging {0} {1}",
                count,
                content);
        }
    }

    /// <summary>
    /// Shows the dependent count of the selected nodes.
    /// </summary>
    public class CustomTreeDragDetailConverter : CustomTreeDragDropHintConverter
    {
        /// <inheritdoc />
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var selection = value as IEnumerable<object>;
            var nodes = selection?.Cast<ITreeNodeViewModel>().ToArray();

            int count = 0;
            string content = GetItemString(count);

            if (nodes != null)
            {
                // Only descendants count as dependents. The selected nodes themselves are removed,
                // so selecting a parent and its child counts the child only once, as a selected
                // node.
                var countNodes = PaneUtilities.GetFlattenedListOfTreeNodes(nodes).Except(nodes);

                count = countNodes.Count();

                // For source items this recount can be lower than the flattened count, for example
                // when two nodes share a path or are virtual.
                SetCountAndContent(countNodes, ref count, ref content);
            }

            // A zero count, whether from an empty selection, a null value or items that are all
            // virtual, gives the no-dependencies text.
            if (count > 0)
            {
                return StringExtensions.FormatUserText("{0} dependent {1} included", count, content);
            }

            return "No dependencies";
        }
    }
}

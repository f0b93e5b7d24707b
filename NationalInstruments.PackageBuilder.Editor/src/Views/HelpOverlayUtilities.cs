/*
 * Supplies the geometry and drawing shared by the help overlay adorners. GetControls first locates
 * shell parts by type plus caption, name or region, giving null when a part isn't found.
 * GetRectOffset then maps those controls into the adorned element's coordinates, and
 * DrawOverlayBackgroundPieces dims everything except those rectangles. CalculateTextPlacement
 * sizes and positions a text box, DrawText draws wrapped, centered text and returns its measured
 * size, and DrawArrow links that text to a control. Nothing is cached; every call searches and
 * computes afresh.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Mvvm.UI;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Editors.Settings;
using NationalInstruments.PackageBuilder.Editor;

namespace NationalInstruments.PackageBuilder.Editor.Views
{
    public static class HelpOverlayUtilities
    {
        /// <summary>
        /// Gathers every element an overlay needs in one call. The source pane and the two toolbar
        /// buttons are found by their visible captions and contents, so a renamed caption yields
        /// null here. The button lookups tolerate a null container, so a missing pane gives null
        /// buttons rather than an exception.
        /// </summary>
        public static void GetControls(UIElement mainWindow, out UIElement shell, out UIElement sourcePane, out UIElement distributionEditorContainer, out UIElement distributionManagerContainer, out BarItemLinkControl addInputToolbarButton, out BarItemLinkControl addPackageToolbarButton, out Button addDistributionEmptyStateButton)
        {
            shell = GetShell(mainWindow);
            sourcePane = GetPane(shell, "Inputs");
            distributionEditorContainer = GetDistributionEditorContainer(shell);
            distributionManagerContainer = GetDistributionManagerContainer(shell);

            addInputToolbarButton = GetToolbarButtonControl(sourcePane, "Inputs Pane Toolbar", "Add Item");
            addPackageToolbarButton = GetToolbarButtonControl(distributionManagerContainer, "Package Manager Pane Toolbar", "New Package");
            addDistributionEmptyStateButton = GetButtonControl(distributionEditorContainer);
        }

        public static void DrawOverlayBackgroundPieces(DrawingContext drawingContext, Rect overlayOverallRect, IEnumerable<Rect> cutouts)
        {
            // Empty rects are dropped, which removes controls that GetRectOffset could not
            // resolve. Sorting by Left lets a single left-to-right sweep cover every gap.
            var sortedAndFilteredCutouts = cutouts.Where(rect => !rect.IsEmpty).OrderBy(rect => rect.Left).ToArray();
            double curX = overlayOverallRect.Left;

            foreach(var cutout in sortedAndFilteredCutouts)
            {
                // Cutouts that start at or left of curX, because they overlap an earlier one
                // horizontally, are skipped whole. Example: a 1000×600 overall rect with a cutout
                // at (200,50) sized 100×40 gives a left strip 0–200, a top strip 200–300 by 0–50,
                // a bottom strip 200–300 by 90–600, and after the loop a right strip 300–1000.
                if(curX < cutout.Left)
                {
                    // Draw left rect
                    Rect leftRect = new Rect(new Point(curX, overlayOverallRect.Top), new Size(Math.Min(cutout.Left - curX, overlayOverallRect.Width), overlayOverallRect.Height));
                    if(leftRect.Height > 0 && leftRect.Width > 0)
                    {
                        DrawOverlayBackgroundRect(drawingContext, leftRect);
                    }

                    if(cutout.Top > overlayOverallRect.Top)
                    {
                        // Draw top rect
                        Rect topRect = new Rect(new Point(cutout.Left, overlayOverallRect.Top), new Size(Math.Min(cutout.Width, overlayOverallRect.Width), Math.Min(cutout.Top - overlayOverallRect.Top, overlayOverallRect.Height)));
                        if(topRect.Height > 0 && topRect.Width > 0)
                        {
                            DrawOverlayBackgroundRect(drawingContext, topRect);
                        }
                    }

                    if(cutout.Bottom < overlayOverallRect.Height)
                    {
                        // Draw bottom rect
                        Rect bottomRect = new Rect(new Point(cutout.Left, Math.Max(cutout.Top + cutout.Height, overlayOverallRect.Top)), new Size(Math.Min(cutout.Width, overlayOverallRect.Width), overlayOverallRect.Bottom - cutout.Bottom));
                        if(bottomRect.Height > 0 && bottomRect.Width > 0)
                        {
                            DrawOverlayBackgroundRect(drawingContext, bottomRect);
                        }
                    }

                    // curX advances past the cutout, so the next strip starts at its right edge.
                    curX = cutout.Right;
                }
            }

            // Also covers the no-cutout case: curX is still the left edge, so one strip dims the
            // whole rect.
            if(curX < overlayOverallRect.Right)
            {
                // Draw right rect
                Rect rightRect = new Rect(new Point(curX, overlayOverallRect.Top), new Size(Math.Min(overlayOverallRect.Right - curX, overlayOverallRect.Width), overlayOverallRect.Height));
                if(rightRect.Height > 0 && rightRect.Width > 0)
                {
                    DrawOverlayBackgroundRect(drawingContext, rightRect);
                }
            }
        }

        /// <summary>
        /// Text wraps to textRect's width, is limited to its height, is centered on each line and
        /// is drawn from the rect's top-left. The returned size is the measured text, which callers
        /// use to anchor an arrow. The culture is fixed and the brush is WhiteSmoke.
        /// </summary>
        public static Size DrawText(DrawingContext drawingContext, UIElement targetElement, Rect textRect, string text, double fontSize = 16.0)
        {
            // The pixels-per-dip value is taken from the target element so that the text is laid
            // out for that element's display DPI.
            var dpi = VisualTreeHelper.GetDpi(targetElement).PixelsPerDip;
            var formattedText = new FormattedText(text, CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface("Segoe Print"), fontSize, Brushes.WhiteSmoke, dpi)
            {
                MaxTextWidth = textRect.Width,
                MaxTextHeight = textRect.Height,
                TextAlignment = TextAlignment.Center
            };

            drawingContext.DrawText(formattedText, textRect.TopLeft);

            return new Size(formattedText.Width, formattedText.Height);
        }

        /// <summary>
        /// Returns Rect.Empty when the region can't hold the margins plus minSize. Otherwise the
        /// size is the region minus margins, capped by maxSize. Example: a 500×700 region with
        /// margins 100/120/50/50 and max 300×800 gives 300×530, placed at (100,120) when docked
        /// left.
        /// </summary>
        public static Rect CalculateTextPlacement(UIElement drawRegion, UIElement adornedElement, Thickness margin, Size minSize, Size maxSize, Dock dock)
        {
            if(drawRegion.RenderSize.Width < margin.Left + margin.Right + minSize.Width
                || drawRegion.RenderSize.Height < margin.Top + margin.Bottom + minSize.Height)
            {
                return Rect.Empty;
            }

            var targetWidth = Math.Min(drawRegion.RenderSize.Width - margin.Left - margin.Right, maxSize.Width);
            var targetHeight = Math.Min(drawRegion.RenderSize.Height - margin.Top - margin.Bottom, maxSize.Height);
            var targetSize = new Size(targetWidth, targetHeight);

            Point containerTargetOffset;
            switch(dock)
            {
                // Left and Top dock to the same top-left corner. Only Right and Bottom move the
                // box to the opposite margin.
                case Dock.Left:
                    containerTargetOffset = new Point(margin.Left, margin.Top);
                    break;
                case Dock.Right:
                    containerTargetOffset = new Point(drawRegion.RenderSize.Width - margin.Right - targetWidth, margin.Top);
                    break;
                case Dock.Top:
                    containerTargetOffset = new Point(margin.Left, margin.Top);
                    break;
                case Dock.Bottom:
                    containerTargetOffset = new Point(margin.Left, drawRegion.RenderSize.Height - margin.Bottom - targetHeight);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(dock), dock, null);
            }

            // The offset is converted into the adorned element's coordinates. When the two are
            // different elements, drawRegion must be a descendant of adornedElement for
            // TransformToAncestor to work.
            var result = new Rect(!Equals(drawRegion, adornedElement) ? drawRegion.TransformToAncestor(adornedElement).Transform(containerTargetOffset) : containerTargetOffset, targetSize);
            return result;
        }

        /// <summary>
        /// Gives the child's bounds in the parent's coordinates, or Rect.Empty when either element
        /// is null or the child is not inside the parent. Empty results are then ignored as
        /// cutouts. Position and size are passed through the Round extension with different flags.
        /// </summary>
        public static Rect GetRectOffset(UIElement childControl, UIElement parentControl)
        {
            if(childControl == null || parentControl == null)
            {
                return Rect.Empty;
            }

            if(!childControl.IsDescendantOf(parentControl))
            {
                return Rect.Empty;
            }

            var topLeft = childControl.TransformToAncestor(parentControl).Transform(new Point());
            var rect = new Rect(topLeft, childControl.RenderSize);
            return new Rect(rect.X.Round(true), rect.Y.Round(true), rect.Width.Round(false), rect.Height.Round(false));
        }

        public static void DrawArrow(DrawingContext drawingContext, Point start, Point end)
        {
            // Arrows shorter than 50 units are not drawn at all, so no stub appears when the text
            // sits close to its target.
            if(start.Distance(end) >= 50.0)
            {
                Pen pen = new Pen(Brushes.WhiteSmoke, 2.0);
                var lineAngle = GetLineAngle(start, end);

                DrawStraightLine(drawingContext, pen, start, end);
                DrawArrowCap(drawingContext, lineAngle, end, pen);
            }
        }

        private static UIElement GetShell(UIElement elementToSearch)
        {
            // First throws when no EditorShell is present, whereas the other lookups return null.
            return elementToSearch.GetVisualChildren().OfType<EditorShell>().First();
        }

        private static UIElement GetPane(UIElement elementToSearch, string paneCaption)
        {
            return elementToSearch.GetVisualChildren().OfType<LayoutPanel>().FirstOrDefault(pane => (string)pane.Caption == paneCaption);
        }

        private static UIElement GetDistributionManagerContainer(UIElement elementToSearch)
        {
            // The container is identified by the region it is registered under rather than by
            // caption or name.
            return elementToSearch.GetVisualChildren().OfType<LayoutGroup>().FirstOrDefault(layoutGroup => DevExpress.Mvvm.UI.ModuleInjection.UIRegion.GetRegion(layoutGroup) == Regions.RightRailTop);
        }

        private static UIElement GetDistributionEditorContainer(UIElement elementToSearch)
        {
            return elementToSearch.GetVisualChildren().OfType<DocumentGroup>().FirstOrDefault(documentGroup => documentGroup.Name == "DistributionEditorContainer");
        }

        private static Button GetButtonControl(UIElement elementToSearch)
        {
            return elementToSearch?.GetVisualChildren().OfType<Button>().FirstOrDefault(button => (string)button.Content == "New Package");
        }

        private static BarItemLinkControl GetToolbarButtonControl(UIElement elementToSearch, string toolbarCaption, string buttonContent)
        {
            var toolbarControl = elementToSearch?.GetVisualChildren().OfType<ToolBarControl>().FirstOrDefault(toolbar => toolbar.Caption == toolbarCaption);
            // For a non-null buttonContent, only a BarButtonItemLink can satisfy the predicate,
            // since other items compare null. The explicit cast below therefore matches what was
            // found.
            var buttonBarItem = toolbarControl?.Items.FirstOrDefault(button => (string)(button as BarButtonItemLink)?.ActualContent == buttonContent);
            var linkControl = ((BarButtonItemLink)buttonBarItem)?.LinkControl;
            return linkControl as BarItemLinkControl;
        }

        private static void DrawOverlayBackgroundRect(DrawingContext drawingContext, Rect rect)
        {
            // A new semi-transparent dark gray brush is built for every strip.
            SolidColorBrush brush = new SolidColorBrush(Color.FromRgb(50, 50, 50))
            {
                Opacity = .45
            };
            drawingContext.DrawRectangle(brush, null, rect);
        }

        private static void DrawStraightLine(DrawingContext drawingContext, Pen pen, Point lineStart, Point lineEnd)
        {
            drawingContext.DrawLine(pen, lineStart, lineEnd);
        }
        
        private static void DrawArrowCap(DrawingContext drawingContext, double lineAngle, Point lineEnd, Pen pen)
        {
            GetArrowCapPoints(lineAngle, lineEnd, out var arrowPoint1, out var arrowPoint2);

            drawingContext.DrawLine(pen, lineEnd, arrowPoint1);
            drawingContext.DrawLine(pen, lineEnd, arrowPoint2);
        }

        /// <summary>
        /// Each barb is 20 units long. Example: a line from (0,0) to (100,0) has angle π, so the
        /// barbs go to about (82.7,±10) and the head points at the end.
        /// </summary>
        private static void GetArrowCapPoints(double lineAngle, Point lineEnd, out Point arrowPoint1, out Point arrowPoint2)
        {
            GetArrowCapAngles(lineAngle, out var arrowCapAngle1, out var arrowCapAngle2);
            var arrowLen = 20;
            arrowPoint1 = lineEnd;
            arrowPoint1.Offset(arrowLen * Math.Cos(arrowCapAngle1), arrowLen * Math.Sin(arrowCapAngle1));
            arrowPoint2 = lineEnd;
            arrowPoint2.Offset(arrowLen * Math.Cos(arrowCapAngle2), arrowLen * Math.Sin(arrowCapAngle2));
        }

        private static void GetArrowCapAngles(double lineAngle, out double arrowCapAngle1, out double arrowCapAngle2)
        {
            arrowCapAngle1 = lineAngle + Math.PI / 6;
            arrowCapAngle2 = lineAngle - Math.PI / 6;
        }

        private static double GetLineAngle(Point lineStart, Point lineEnd)
        {
            // The angle points from the end back toward the start, so barbs at ±π/6 around it open
            // backward along the shaft.
            return Math.Atan2(lineStart.Y - lineEnd.Y, lineStart.X - lineEnd.X);
        }
    }
}

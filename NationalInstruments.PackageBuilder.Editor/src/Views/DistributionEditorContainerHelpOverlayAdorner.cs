/*
 * Dims the distribution editor container and leaves a cutout around the empty-state "add
 * distribution" button. When the region is large enough, it places a hint text to the right and
 * draws an arrow from that text to a toolbar button. OnRender draws the background first and then
 * calls the static Render. Render takes the draw region and the adorned element as separate
 * arguments, so the text and arrow can also be drawn for a region other than this adorner's own
 * element.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core.Native;

namespace NationalInstruments.PackageBuilder.Editor.Views
{
    /// <summary>
    /// Renders the help overlay of the distribution editor container
    /// </summary>
    public class DistributionEditorContainerHelpOverlayAdorner : Adorner
    {
        /// <summary>
        /// Minimum height for rendering the cutout in <see cref="UIElement.RenderSize"/>
        /// </summary>
        public static readonly double MinHeightForCutout = 90;

        /// <summary>
        /// Text layout: the margins keep the hint clear of the region's edges, and its box may grow
        /// from 100 by 30 up to 250 by 800.
        /// </summary>
        private static readonly Thickness _textMargin = new Thickness(20, 20, 100, 20);
        private static readonly Size _testMinSize = new Size(100, 30);
        private static readonly Size _textMaxSize = new Size(250, 800);
        private readonly Button _addDistributionEmptyStateButton;
        private readonly BarItemLinkControl _addPackageToolbarButton;

        public DistributionEditorContainerHelpOverlayAdorner(UIElement distributionEditorContainer,
            Button addDistributionEmptyStateButton,
            BarItemLinkControl addPackageToolbarButton)
            : base(distributionEditorContainer)
        {
            _addDistributionEmptyStateButton = addDistributionEmptyStateButton;
            _addPackageToolbarButton = addPackageToolbarButton;
        }

        /// <inherit />
        protected override void OnRender(DrawingContext drawingContext)
        {
            DrawOverlayBackground(drawingContext);
            // Here the draw region and the adorned element are the same element, so text placement
            // and arrow coordinates share one frame.
            Render(drawingContext, AdornedElement, AdornedElement, _addPackageToolbarButton);
        }

        /// <summary />
        public static void Render(DrawingContext drawingContext, UIElement adornedElement,
            UIElement distributionEditorContainer, BarItemLinkControl addPackageToolbarButton)
        {
            // Too small a region gets no text and no arrow, but the dimmed background from
            // OnRender is still drawn.
            if (!CheckMinSize(distributionEditorContainer))
                return;
            var textActualSize = DrawOverlayText(drawingContext, distributionEditorContainer, adornedElement);
            DrawOverlayLines(drawingContext, adornedElement, addPackageToolbarButton, textActualSize);
        }

        private static bool CheckMinSize(UIElement renderRegion)
        {
            var width = renderRegion.RenderSize.Width;
            var height = renderRegion.RenderSize.Height;
            // After this early return the width is at least 345, so the width test below always
            // passes and only the height matters. For example, 400 by 200 fails because the height
            // is under 235, while 400 by 240 passes.
            if (width < 345)
            {
                return false;
            }

            return width >= 270 && height >= 235;
        }

        private static Rect DrawOverlayText(DrawingContext drawingContext, UIElement drawRegion, UIElement adornedElement)
        {
            // A null adorned element yields Rect.Empty, and nothing is drawn.
            if (adornedElement == null)
                return Rect.Empty;
            var actualTextSize = HelpOverlayUtilities.CalculateTextPlacement(drawRegion, adornedElement, _textMargin,
                _testMinSize, _textMaxSize, Dock.Right);
            if (actualTextSize.IsEmpty)
                return Rect.Empty;
            var size = HelpOverlayUtilities.DrawText(drawingContext, drawRegion, actualTextSize,
                "Add a package to specify where files will be installed.", 16);
            // The returned rectangle keeps the placement's top-left corner but uses the size the
            // text actually measured, so the arrow starts at the real edge of the text rather than
            // at the edge of the larger placement box.
            return new Rect(actualTextSize.TopLeft, size);
        }

        private static void DrawOverlayLines(DrawingContext drawingContext, UIElement adornedElement,
            BarItemLinkControl addDistributionToolbarButton, Rect textActualSize)
        {
            // The button's rectangle comes from GetRectOffset with adornedElement as the
            // reference, so it lines up with the text rectangle.
            var distributionTabRect = HelpOverlayUtilities.GetRectOffset(addDistributionToolbarButton, adornedElement);
            var (startingPoint, endingPoint) = CalculateLinePoints(textActualSize, distributionTabRect);
            HelpOverlayUtilities.DrawArrow(drawingContext, startingPoint, endingPoint);
        }

        private static (Point startingPoint, Point endingPoint) CalculateLinePoints(Rect textActualSize,
            Rect distributionManagerButtonRect)
        {
            // The arrow runs from 15 px right of the text's right-middle point to 15 px left of
            // the button's left-middle point. For example, text at x 20 to 220 centred at y 40
            // starts the arrow at (235, 40).
            var startingPoint = textActualSize.RightMiddle();
            startingPoint.Offset(15, 0);
            var endingPoint = distributionManagerButtonRect.LeftMiddle();
            endingPoint.Offset(-15, 0);
            return (startingPoint, endingPoint);
        }

        private void DrawOverlayBackground(DrawingContext drawingContext)
        {
            // The rectangle sits at the origin with the element's full render size, which covers
            // the whole adorned element.
            var renderedRect = new Rect(AdornedElement.RenderSize);
            IList<Rect> cutouts = new List<Rect>();

            // The button cutout is added only when the element is strictly taller than 90.
            // Otherwise the dimming covers the whole area.
            if (renderedRect.Height > MinHeightForCutout)
                cutouts.Add(HelpOverlayUtilities.GetRectOffset(_addDistributionEmptyStateButton, AdornedElement));

            HelpOverlayUtilities.DrawOverlayBackgroundPieces(drawingContext, renderedRect, cutouts);
        }
    }
}

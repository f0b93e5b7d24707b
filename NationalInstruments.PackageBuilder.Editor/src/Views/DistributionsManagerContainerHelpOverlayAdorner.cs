/*
 * Dims the distributions manager container and leaves a cutout around the toolbar button passed
 * in. Unlike the editor container overlay, it draws no text or arrow, only the background pieces
 * from HelpOverlayUtilities.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using DevExpress.Xpf.Bars;

namespace NationalInstruments.PackageBuilder.Editor.Views
{
    /// <summary>
    ///     Renders the help overlay of the distributions manager container
    /// </summary>
    public class DistributionsManagerContainerHelpOverlayAdorner : Adorner
    {
        /// <summary>
        ///     Minimum height for rendering the cutout in <see cref="UIElement.RenderSize" />
        /// </summary>
        public static readonly double MinHeightForCutout = 120;

        private readonly BarItemLinkControl _addPackageToolbarButton;

        /// <summary />
        public DistributionsManagerContainerHelpOverlayAdorner(UIElement distributionManagerContainer,
            BarItemLinkControl addPackageToolbarButton) : base(distributionManagerContainer)
        {
            _addPackageToolbarButton = addPackageToolbarButton;
        }

        /// <inherit />
        protected override void OnRender(DrawingContext drawingContext)
        {
            DrawOverlayBackground(drawingContext);
        }

        private void DrawOverlayBackground(DrawingContext drawingContext)
        {
            var renderedRect = new Rect(AdornedElement.RenderSize);
            IList<Rect> cutouts = new List<Rect>();
            // The cutout needs a height strictly above 120. A shorter container is dimmed
            // completely, including the button area.
            if (renderedRect.Height > MinHeightForCutout)
                cutouts.Add(HelpOverlayUtilities.GetRectOffset(_addPackageToolbarButton, AdornedElement));
            HelpOverlayUtilities.DrawOverlayBackgroundPieces(drawingContext, renderedRect, cutouts);
        }
    }
}

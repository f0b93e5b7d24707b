/*
 * Dims the whole editor shell while leaving the add buttons uncut so they stay visible, then draws
 * the per-pane help text and arrows on top. The shell is the adorned element, and the panes and
 * buttons are passed in, typically from HelpOverlayUtilities.GetControls. Each button's cutout
 * depends on its pane's height, using the threshold published by that pane's overlay class. Text
 * and arrows for the source pane and for the distribution editor container come from those
 * classes' static Render methods.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using DevExpress.Xpf.Bars;

namespace NationalInstruments.PackageBuilder.Editor.Views
{
    public class ShellHelpOverlayAdorner : Adorner
    {
        private readonly UIElement _sourcePane;
        private readonly UIElement _distributionEditorContainer;
        private readonly UIElement _distributionsManagerPane;
        private readonly BarItemLinkControl _addInputToolbarButton;
        private readonly BarItemLinkControl _addPackageToolbarButton;
        private readonly Button _addDistributionEmptyStateButton;

        /// <summary>
        /// The three panes must be non-null because their RenderSize is read on every render. The
        /// buttons may be null, since GetRectOffset turns a null into an empty cutout that is
        /// ignored.
        /// </summary>
        public ShellHelpOverlayAdorner(UIElement shell, UIElement sourcePane, UIElement distributionEditorContainer, UIElement distributionsManagerPane, BarItemLinkControl addInputToolbarButton, BarItemLinkControl addPackageToolbarButton, Button addDistributionEmptyStateButton) : base(shell)
        {
            _sourcePane = sourcePane;
            _distributionEditorContainer = distributionEditorContainer;
            _distributionsManagerPane = distributionsManagerPane;
            _addInputToolbarButton = addInputToolbarButton;
            _addPackageToolbarButton = addPackageToolbarButton;
            _addDistributionEmptyStateButton = addDistributionEmptyStateButton;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // The background is drawn first so that the text and arrows rendered next sit above
            // the dimming.
            DrawOverlayBackgroundForEntireShell(drawingContext);

            SourcePaneHelpOverlayAdorner.Render(drawingContext, AdornedElement, _sourcePane, _addInputToolbarButton);
            DistributionEditorContainerHelpOverlayAdorner.Render(drawingContext, AdornedElement, _distributionEditorContainer, _addPackageToolbarButton);
        }

        private void DrawOverlayBackgroundForEntireShell(DrawingContext drawingContext)
        {
            // This rect sits at the origin of the shell's own space, the same space GetRectOffset
            // maps the buttons into.
            Rect elementRect = new Rect(AdornedElement.RenderSize);

            IList<Rect> cutouts = new List<Rect>();
            // A button is cut out only when its pane is strictly taller than the threshold. In a
            // shorter pane the button stays dimmed.
            if(_sourcePane.RenderSize.Height > SourcePaneHelpOverlayAdorner.MinHeightForCutout)
            {
                cutouts.Add(HelpOverlayUtilities.GetRectOffset(_addInputToolbarButton, AdornedElement));
            }

            if(_distributionEditorContainer.RenderSize.Height > DistributionEditorContainerHelpOverlayAdorner.MinHeightForCutout)
            {
                cutouts.Add(HelpOverlayUtilities.GetRectOffset(_addDistributionEmptyStateButton, AdornedElement));
            }
             
            if(_distributionsManagerPane.RenderSize.Height > DistributionsManagerContainerHelpOverlayAdorner.MinHeightForCutout)
            {
                cutouts.Add(HelpOverlayUtilities.GetRectOffset(_addPackageToolbarButton, AdornedElement));
            }

            HelpOverlayUtilities.DrawOverlayBackgroundPieces(drawingContext, elementRect, cutouts);
        }
    }
}

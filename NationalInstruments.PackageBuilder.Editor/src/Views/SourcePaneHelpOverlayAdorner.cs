/*
 * Draws a help overlay for the inputs pane: a dim layer with the add-input button left uncut, a
 * text hint, and an arrow from the hint to that button. The class serves as an adorner on the pane
 * itself, and its static Render also lets ShellHelpOverlayAdorner draw the same text and arrow in
 * shell coordinates. Render sizes the text box inside the pane, maps it into the adorned element's
 * space, draws the text, then aims an arrow from the measured text at the button.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using DevExpress.Xpf.Bars;

namespace NationalInstruments.PackageBuilder.Editor.Views
{
    public class SourcePaneHelpOverlayAdorner : Adorner
    {
        private readonly BarItemLinkControl _addInputToolbarButton;

        /// <summary>
        /// These margins keep the text box 100 units from the left edge and 120 from the top. The
        /// text needs at least 100×30 and is capped at 300×800.
        /// </summary>
        private static readonly Thickness _textMargin = new Thickness(100, 120, 50, 50);
        private static readonly Size _testMinSize = new Size(100, 30);
        private static readonly Size _textMaxSize = new Size(300, 800);
        /// <summary>
        /// Public because ShellHelpOverlayAdorner applies the same height rule to the pane's
        /// cutout.
        /// </summary>
        public static readonly double MinHeightForCutout = 300;

        public SourcePaneHelpOverlayAdorner(UIElement sourcePane, BarItemLinkControl addInputToolbarButton) : base(sourcePane)
        {
            _addInputToolbarButton = addInputToolbarButton;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            DrawOverlayBackground(drawingContext);
            Render(drawingContext, AdornedElement, AdornedElement, _addInputToolbarButton);
        }

        public static void Render(DrawingContext drawingContext, UIElement adornedElement, UIElement sourcePane, BarItemLinkControl addInputToolbarButton)
        {
            // Panes under 400 wide or 300 tall get no text and no arrow. The dimming is drawn
            // separately, so it still appears.
            if(!CheckMinSize(sourcePane))
            {
                return;
            }

            // The pane is passed as the layout region and the adorned element as the coordinate
            // space. When the class adorns the pane directly, these are the same element and no
            // transform is applied.
            var actualSize = DrawOverlayText(drawingContext, sourcePane, adornedElement);
            DrawOverlayLine(drawingContext, adornedElement, addInputToolbarButton, actualSize);
        }

        private static bool CheckMinSize(UIElement renderRegion)
        {
            var width = renderRegion.RenderSize.Width;
            if(width < 400.0)
            {
                return false;
            }

            var height = renderRegion.RenderSize.Height;
            if(height < 300.0)
            {
                return false;
            }
            
            return true;
        }

        private static Rect DrawOverlayText(DrawingContext drawingContext, UIElement drawRegion, UIElement sourcePane)
        {
            if(sourcePane != null)
            {
                var textRect = HelpOverlayUtilities.CalculateTextPlacement(drawRegion, sourcePane, _textMargin, _testMinSize, _textMaxSize, Dock.Left);
                if(!textRect.IsEmpty)
                {
                    var actualSize = HelpOverlayUtilities.DrawText(drawingContext, sourcePane, textRect, "Add an input item to discover its dependencies and include it in a package.");
                    return new Rect(textRect.TopLeft, actualSize);
                }
            }

            // Empty when the text box doesn't fit inside the pane's margins.
            return Rect.Empty;
        }

        private static void DrawOverlayLine(DrawingContext drawingContext, UIElement adornedElement, BarItemLinkControl addInputToolbarButton, Rect textActualSize)
        {
            Rect addInputButtonRect = HelpOverlayUtilities.GetRectOffset(addInputToolbarButton, adornedElement);

            var (arrowStart, arrowEnd) = CalculateLinePoints(textActualSize, addInputButtonRect);

            HelpOverlayUtilities.DrawArrow(drawingContext, arrowStart, arrowEnd);
        }

        private static (Point, Point) CalculateLinePoints(Rect textActualSize, Rect addInputButtonRect)
        {
            // Example: text at (100,120) with a measured height of 80 starts the arrow at
            // (90,140). A button at (40,10) sized 32×24 ends it at (64,39), 24 across and 5 below
            // the button's bottom. That is about 104 units long, so it is drawn.
            var arrowStart = textActualSize.TopLeft;
            arrowStart.Offset(-10, textActualSize.Height / 4);

            var arrowEnd = addInputButtonRect.BottomLeft;
            arrowEnd.Offset(3 * addInputButtonRect.Width / 4, 5);
            return (arrowStart, arrowEnd);
        }

        private void DrawOverlayBackground(DrawingContext drawingContext)
        {
            Rect elementRect = new Rect(AdornedElement.RenderSize);

            List<Rect> cutouts = new List<Rect>();
            // Same strict height rule as the shell overlay, measured on the pane this adorner
            // decorates.
            if(elementRect.Height > MinHeightForCutout)
            {
                cutouts.Add(HelpOverlayUtilities.GetRectOffset(_addInputToolbarButton, AdornedElement));
            }
            HelpOverlayUtilities.DrawOverlayBackgroundPieces(drawingContext, elementRect, cutouts);
        }
    }
}

/*
 * Draws a clickable "Dismiss Help" box over an adorned element and runs a callback when the box is
 * clicked. The box's rectangle comes from HelpOverlayUtilities.CalculateTextPlacement, docked to
 * the bottom inside a fixed margin. Mouse enter and leave only force a re-render, and OnRender
 * reads IsMouseOver to choose the fill opacity, which gives a hover highlight.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace NationalInstruments.PackageBuilder.Editor.Views
{
    /// <summary>
    /// Visible overlay that dims the editor UI and is clickable to dismiss the help overlay.
    /// </summary>
    public class DismissHelpOverlayAdorner : Adorner
    {
        private static readonly Thickness _textMargin = new Thickness(50, 150, 40, 50);
        /// <summary>
        /// Minimum and maximum sizes are equal, so the placement is asked for a fixed 180 by 45
        /// box.
        /// </summary>
        private static readonly Size _testMinSize = new Size(180, 45);
        private static readonly Size _textMaxSize = new Size(180, 45);
        private readonly Action _doneCallback;

        public DismissHelpOverlayAdorner(UIElement adornedElement, Action doneCallback) : base(adornedElement)
        {
            _doneCallback = doneCallback;

            // Acting on button release rather than press gives the callback normal click timing.
            MouseLeftButtonUp += OnMouseLeftButtonUp;
            MouseEnter += OnMouseEnter;
            MouseLeave += OnMouseLeave;

            Cursor = Cursors.Hand;
        }

        /// <inherit />
        protected override void OnRender(DrawingContext drawingContext)
        {
            DrawButton(drawingContext);
        }

        private void DrawButton(DrawingContext drawingContext)
        {
            var actualSize = HelpOverlayUtilities.CalculateTextPlacement(AdornedElement, AdornedElement, _textMargin,
                _testMinSize, _textMaxSize, Dock.Bottom);

            const double opacity = 0.2;

            var backgroundBrush = new SolidColorBrush(Colors.WhiteSmoke)
            {
                Opacity = IsMouseOver ? opacity : 0
            };

            var buttonPen = new Pen(Brushes.WhiteSmoke, 2);

            drawingContext.DrawRectangle(backgroundBrush, buttonPen, actualSize);
            // The outline is drawn whatever the placement returns, but the label is skipped when
            // the placement rectangle is empty.
            if (!actualSize.IsEmpty)
                HelpOverlayUtilities.DrawText(drawingContext, AdornedElement, actualSize, "Dismiss Help", 24);
        }

        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _doneCallback();
        }

        private void OnMouseEnter(object sender, MouseEventArgs e)
        {
            InvalidateVisual();
        }

        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            InvalidateVisual();
        }
    }
}

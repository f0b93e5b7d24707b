/*
 * Runs the help-overlay sequence as a small state machine. The constructor looks up the shell's
 * controls, subscribes to solution changes and enters the EntireShell state. Each state change
 * first tears down the adorners and click handlers of the current state, then records the new
 * state, then adds the new state's adorners and handlers. A click on any watched button, the
 * dismiss box, or a change of solution moves to Done, which invokes the done callback. Adorners
 * are tracked by name in a dictionary, so the tear-down and set-up steps must stay paired.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DevExpress.Xpf.Bars;
using NationalInstruments.PackageBuilder.Editor.ViewModels;

namespace NationalInstruments.PackageBuilder.Editor.Views
{
    /// <summary>
    ///     A class that manages applying adorners to the editor when the help overlay is shown.
    /// </summary>
    public class HelpOverlaysStoryboard
    {
        /// <summary>
        /// Maps each adorner name to its live instance, so HideAdorner can remove the same object
        /// ShowAdorner added. The key "DismissHelpOverlayAdorner" is reused across states, which
        /// works only because the old state is torn down before the new one is shown;
        /// Dictionary.Add throws on a duplicate key.
        /// </summary>
        private readonly Dictionary<string, Adorner>
            _activeAdorners = new Dictionary<string, Adorner>();

        private readonly Action _doneCallback;
        private HelpOverlayStoryboardState _storyboardState;
        private bool _addInputButtonClicked;
        private bool _addDistributionButtonClicked;
        private readonly UIElement _shell;
        private readonly BarItemLinkControl _addInputToolbarButton;
        private readonly BarItemLinkControl _addDistributionToolbarButton;
        private readonly Button _addDistributionEmptyStateButton;
        private readonly UIElement _sourcePane;
        private readonly UIElement _distributionEditorContainer;
        private readonly UIElement _distributionManagerContainer;

        /// <summary />
        public HelpOverlaysStoryboard(UIElement mainWindow, ISolutionViewModel solutionViewModel, Action doneCallback)
        {
            _doneCallback = doneCallback;

            HelpOverlayUtilities.GetControls(mainWindow, out _shell, out _sourcePane, out _distributionEditorContainer,
                out _distributionManagerContainer, out _addInputToolbarButton, out _addDistributionToolbarButton,
                out _addDistributionEmptyStateButton);
            // A weak event subscription, so the solution view model does not keep this storyboard
            // alive. Only changes to the "Solution" property reach OnSolutionChanged.
            PropertyChangedEventManager.AddHandler(solutionViewModel, OnSolutionChanged, "Solution");
            SetStoryBoardState(HelpOverlayStoryboardState.EntireShell);
        }

        /// <summary>
        /// Every active state moves straight to Done. From Done or any other value, the method does
        /// nothing, so a repeated click cannot invoke the done callback again.
        /// </summary>
        private void GoToNextStoryboardState()
        {
            switch (_storyboardState)
            {
                case HelpOverlayStoryboardState.EntireShell:
                    SetStoryBoardState(HelpOverlayStoryboardState.Done);
                    break;

                case HelpOverlayStoryboardState.AddInputOnly:
                    SetStoryBoardState(HelpOverlayStoryboardState.Done);
                    break;

                case HelpOverlayStoryboardState.AddDistributionOnly:
                    SetStoryBoardState(HelpOverlayStoryboardState.Done);
                    break;

                default:
                    break;
            }
        }

        private void SetStoryBoardState(HelpOverlayStoryboardState newState)
        {
            // The tear-down runs on the state being left. Each case mirrors the matching set-up
            // case below and removes the same adorner names and handlers. HideAdorner throws if a
            // name was never shown, so the two sides must list the same adorners.
            switch (_storyboardState)
            {
                case HelpOverlayStoryboardState.EntireShell:
                    HideAdorner(_shell, "ShellHelpOverlayAdorner");
                    HideAdorner(_shell, "DismissHelpOverlayAdorner");

                    // Detaching stops a click after the overlay ends from advancing the state
                    // again. Removing the handler that is currently running is harmless, because
                    // C# invokes a snapshot of the delegate list.
                    DetachClickHandler(_addInputToolbarButton, AddInputToolbarButtonOnClick);
                    DetachClickHandler(_addDistributionToolbarButton, AddDistributionToolbarButtonOnClick);
                    DetachClickHandler(_addDistributionEmptyStateButton, AddDistributionButtonOnClick);
                    break;

                case HelpOverlayStoryboardState.AddInputOnly:
                    HideAdorner(_sourcePane, "SourcePaneHelpOverlayAdorner");
                    HideAdorner(_sourcePane, "DismissHelpOverlayAdorner");

                    DetachClickHandler(_addInputToolbarButton, AddInputToolbarButtonOnClick);
                    break;
                case HelpOverlayStoryboardState.AddDistributionOnly:
                    HideAdorner(_distributionEditorContainer, "DistributionEditorContainerHelpOverlayAdorner");
                    HideAdorner(_distributionManagerContainer, "DistributionsManagerContainerHelpOverlayAdorner");
                    HideAdorner(_distributionEditorContainer, "DismissHelpOverlayAdorner");

                    DetachClickHandler(_addDistributionToolbarButton, AddDistributionToolbarButtonOnClick);
                    DetachClickHandler(_addDistributionEmptyStateButton, AddDistributionButtonOnClick);
                    break;

                default:
                    break;
            }

            // The state is recorded before the new adorners are shown and before the done callback
            // runs, so any re-entrant call already sees the new state.
            _storyboardState = newState;

            switch (newState)
            {
                case HelpOverlayStoryboardState.EntireShell:
                    ShowAdorner(_shell, "ShellHelpOverlayAdorner", () =>
                        new ShellHelpOverlayAdorner(_shell, _sourcePane,
                            _distributionEditorContainer, _distributionManagerContainer, _addInputToolbarButton,
                            _addDistributionToolbarButton, _addDistributionEmptyStateButton));
                    ShowAdorner(_shell, "DismissHelpOverlayAdorner",
                        () => new DismissHelpOverlayAdorner(_shell, Dismiss));

                    AttachClickHandler(_addInputToolbarButton, AddInputToolbarButtonOnClick);
                    AttachClickHandler(_addDistributionToolbarButton, AddDistributionToolbarButtonOnClick);
                    AttachClickHandler(_addDistributionEmptyStateButton, AddDistributionButtonOnClick);
                    break;

                case HelpOverlayStoryboardState.AddInputOnly:
                    ShowAdorner(_sourcePane, "SourcePaneHelpOverlayAdorner",
                        () => new SourcePaneHelpOverlayAdorner(_sourcePane, _addInputToolbarButton));
                    ShowAdorner(_sourcePane, "DismissHelpOverlayAdorner",
                        () => new DismissHelpOverlayAdorner(_sourcePane, Dismiss));

                    AttachClickHandler(_addInputToolbarButton, AddInputToolbarButtonOnClick);
                    break;
                case HelpOverlayStoryboardState.AddDistributionOnly:
                    ShowAdorner(_distributionEditorContainer, "DistributionEditorContainerHelpOverlayAdorner",
                        () => new DistributionEditorContainerHelpOverlayAdorner(_distributionEditorContainer,
                            _addDistributionEmptyStateButton,
                            _addDistributionToolbarButton));
                    ShowAdorner(_distributionManagerContainer, "DistributionsManagerContainerHelpOverlayAdorner",
                        () => new DistributionsManagerContainerHelpOverlayAdorner(_distributionManagerContainer,
                            _addDistributionToolbarButton));
                    ShowAdorner(_distributionEditorContainer, "DismissHelpOverlayAdorner",
                        () => new DismissHelpOverlayAdorner(_distributionEditorContainer, Dismiss));

                    AttachClickHandler(_addDistributionToolbarButton, AddDistributionToolbarButtonOnClick);
                    AttachClickHandler(_addDistributionEmptyStateButton, AddDistributionButtonOnClick);
                    break;

                // Done adds no adorners and has no tear-down case, so after the callback runs
                // nothing remains attached.
                case HelpOverlayStoryboardState.Done:
                    _doneCallback();
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Separate overloads exist because IBarItemLinkControl and Button each declare their own
        /// Click event. A null control is skipped, so a missing control only loses its part of the
        /// overlay.
        /// </summary>
        private static void DetachClickHandler(IBarItemLinkControl control, RoutedEventHandler eventHandler)
        {
            if (control == null) return;
            control.Click -= eventHandler;
        }

        private static void DetachClickHandler(Button control, RoutedEventHandler eventHandler)
        {
            if (control == null) return;
            control.Click -= eventHandler;
        }

        private static void AttachClickHandler(IBarItemLinkControl control, RoutedEventHandler eventHandler)
        {
            if (control == null) return;
            control.Click += eventHandler;
        }

        private static void AttachClickHandler(Button control, RoutedEventHandler eventHandler)
        {
            if (control == null) return;
            control.Click += eventHandler;
        }

        /// <summary>
        /// Given to every DismissHelpOverlayAdorner as its callback. It ends the sequence
        /// regardless of the current state.
        /// </summary>
        private void Dismiss()
        {
            SetStoryBoardState(HelpOverlayStoryboardState.Done);
        }

        private void ShowAdorner(UIElement adornedElement, string adornerName, Func<Adorner> createAdorner)
        {
            // The adorner is registered in the dictionary before it is added to the layer, so the
            // dictionary owns the lookup even if the layer call fails.
            var layer = AdornerLayer.GetAdornerLayer(adornedElement);
            var adorner = createAdorner();
            _activeAdorners.Add(adornerName, adorner);
            layer.Add(adorner);
        }

        private void HideAdorner(UIElement adornedElement, string adornerName)
        {
            var layer = AdornerLayer.GetAdornerLayer(adornedElement);
            // The indexer throws KeyNotFoundException for a name that is not currently shown.
            var adorner = _activeAdorners[adornerName];
            layer.Remove(adorner);
            _activeAdorners.Remove(adornerName);
        }

        private void AddInputToolbarButtonOnClick(object sender, RoutedEventArgs routedEventArgs)
        {
            _addInputButtonClicked = true;
            GoToNextStoryboardState();
        }

        private void AddDistributionButtonOnClick(object sender, RoutedEventArgs routedEventArgs)
        {
            _addDistributionButtonClicked = true;
            GoToNextStoryboardState();
        }

        private void AddDistributionToolbarButtonOnClick(object sender, RoutedEventArgs routedEventArgs)
        {
            _addDistributionButtonClicked = true;
            GoToNextStoryboardState();
        }

        /// <summary>
        /// Any change of solution ends the overlay. The guard keeps the done callback from running
        /// a second time once the state is already Done.
        /// </summary>
        private void OnSolutionChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (_storyboardState != HelpOverlayStoryboardState.Done)
                SetStoryBoardState(HelpOverlayStoryboardState.Done);
        }
    }
}

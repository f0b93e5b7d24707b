/*
 * Turns Pane values into module-manager navigations, each to a fixed view in a fixed shell region.
 * It subscribes to ShowPaneMessage on the given messenger at construction, so sending that message
 * has the same effect as calling ShowPane. Navigation is queued on the dispatcher rather than run
 * inline, so it happens after ShowPane returns.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.ModuleInjection;
using NationalInstruments.PackageBuilder.Editor.Views;
using static NationalInstruments.PackageBuilder.Editor.Views.Panes;
using static NationalInstruments.PackageBuilder.Editor.Views.Regions;

namespace NationalInstruments.PackageBuilder.Editor
{
    public class PaneManager
    {
        private readonly IModuleManager _moduleManager;
        private readonly IDispatcherService _dispatcherService;

        public PaneManager(IModuleManager moduleManager, IDispatcherService dispatcherService, IMessenger messenger)
        {
            _moduleManager = moduleManager;
            _dispatcherService = dispatcherService;
            messenger.Register<ShowPaneMessage>(this, x => ShowPane(x.Pane));
        }

        public void ShowPane(Pane pane)
        {
            _dispatcherService.BeginInvoke(() =>
            {
                // Pane values with no case here are ignored without error.
                switch (pane)
                {
                    case Pane.SourcePane:
                        // The source pane goes to the left rail, while its logical and physical
                        // sub-views navigate inside the source pane's own sub-view region.
                        _moduleManager.Navigate(LeftRail, SourcePane);
                        break;
                    case Pane.SourcePaneLogicalView:
                        _moduleManager.Navigate(SourcePaneSubViews, SourcePaneLogicalView);
                        break;
                    case Pane.SourcePanePhysicalView:
                        _moduleManager.Navigate(SourcePaneSubViews, SourcePanePhysicalView);
                        break;
                    case Pane.DistributionEditorPane:
                        _moduleManager.Navigate(Editors, DistributionEditorPane);
                        break;
                    case Pane.DistributionsManagerPane:
                        // Distributions manager and feeds share the top-right region, just as the
                        // log and errors panes share the bottom rail.
                        _moduleManager.Navigate(RightRailTop, DistributionsManagerPane);
                        break;
                    case Pane.FeedsPane:
                        _moduleManager.Navigate(RightRailTop, FeedsPane);
                        break;
                    case Pane.LogPane:
                        _moduleManager.Navigate(BottomRail, LogPane);
                        break;
                    case Pane.PropertiesPane:
                        // The properties view key comes from Components, not from the statically
                        // imported Panes that the other cases use.
                        _moduleManager.Navigate(RightRailBottom, Components.PropertiesPane);
                        break;
                    case Pane.ErrorsPane:
                        _moduleManager.Navigate(BottomRail, ErrorsPane);
                        break;
                }
            });
        }
    }
}

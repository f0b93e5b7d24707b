/*
 * Tracks one editor pane per distribution and shows it in the Editors region of the DevExpress
 * module manager. Each pane's module key is the distribution view model's hash code as an
 * invariant-culture string, so create and remove must build the key the same way to reach the same
 * module. Created pane view models are kept so that removal and clearing can unregister them from
 * the pane command dispatcher. Region navigation and clearing are queued through the dispatcher
 * service rather than run inline.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using DevExpress.Mvvm.ModuleInjection;
using NationalInstruments.PackageBuilder.Editor.Views;
using NationalInstruments.PackageBuilder.Editor.ViewModels;

namespace NationalInstruments.PackageBuilder.Editor
{
    public class DistributionEditorPaneManager : IDistributionEditorPaneManager
    {
        private readonly IModuleManager _moduleManager;
        private readonly IPaneCommandDispatcher _paneCommandDispatcher;
        private readonly IDispatcherService _dispatcherService;
        private readonly Func<string, Func<object>, IModule> _moduleFactory;
        private readonly Func<IDistributionViewModel, IDistributionEditorPaneViewModel> _distributionEditorPaneViewModelFactory;
        /// <summary>
        /// Pane view models created here and not yet removed; this is the only record used to find
        /// panes to unregister.
        /// </summary>
        private readonly ICollection<IDistributionEditorPaneViewModel> _distributionEditors = new Collection<IDistributionEditorPaneViewModel>();

        public DistributionEditorPaneManager(IModuleManager moduleManager, 
                                             IPaneCommandDispatcher paneCommandDispatcher, 
                                             IDispatcherService dispatcherService,
                                             Func<string, Func<object>, IModule> moduleFactory, 
                                             Func<IDistributionViewModel, IDistributionEditorPaneViewModel>
                                                 distributionEditorPaneViewModelFactory)
        {
            _moduleManager = moduleManager;
            _paneCommandDispatcher = paneCommandDispatcher;
            _dispatcherService = dispatcherService;
            _moduleFactory = moduleFactory;
            _distributionEditorPaneViewModelFactory = distributionEditorPaneViewModelFactory;
        }

        public void CreateOrShowDistributionEditor(IDistributionViewModel distributionViewModel)
        {
            // For example, a hash code of -42 gives the key "-42"; the invariant culture keeps the
            // sign and digits the same whatever the user's locale.
            var moduleKey = distributionViewModel.GetHashCode().ToString(CultureInfo.InvariantCulture);
            // The factory runs on every call, but its result is stored and handed to a module only
            // when no module exists yet under this key.
            var distributionEditor = _distributionEditorPaneViewModelFactory(distributionViewModel);
            
            var module = _moduleManager.GetModule(Regions.Editors, moduleKey);
            if (module == null)
            {
                module = _moduleFactory(moduleKey, () => distributionEditor);
                _distributionEditors.Add(distributionEditor);
            }

            // Queued via BeginInvoke, so the pane is shown after this method returns rather than
            // during it.
            _dispatcherService.BeginInvoke(() =>_moduleManager.RegisterOrInjectOrNavigate(Regions.Editors, module, null));
        }

        public void RemoveDistributionEditor(IDistributionViewModel distributionViewModel)
        {
            // Matches on the reference stored in each pane; a distribution never shown here finds
            // nothing, and the method then does nothing.
            var distributionEditor = _distributionEditors.FirstOrDefault(item => item.DistributionViewModel == distributionViewModel);
            if (distributionEditor != null)
            {
                var moduleKey = distributionViewModel.GetHashCode().ToString(CultureInfo.InvariantCulture);
                _moduleManager.Remove(Regions.Editors, moduleKey, release: true);
                _distributionEditors.Remove(distributionEditor);
                _paneCommandDispatcher.UnregisterPane(distributionEditor);
            }
        }

        public void ClearDistributionEditors()
        {
            foreach (var distributionEditor in _distributionEditors)
            {
                _paneCommandDispatcher.UnregisterPane(distributionEditor);
            }
            _distributionEditors.Clear();

            // Tracked panes are unregistered at once, while the region itself is emptied later on
            // the dispatcher.
            _dispatcherService.BeginInvoke(() => _moduleManager.Clear(Regions.Editors));
        }
    }
}

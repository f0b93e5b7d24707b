// Stand-in for DevExpress.Mvvm.ModuleInjection: modules registered per region are created (view model
// and view) once they are injected and the element bound to the region (see UIRegion) is there, and
// shown in it; navigating selects an injected module's view.
using System;
using System.Collections.Generic;
using System.Linq;

namespace DevExpress.Mvvm.ModuleInjection
{
    public interface IModule
    {
        string Key { get; }

        Func<object> ViewModelFactory { get; }

        Type ViewType { get; }
    }

    public class Module : IModule
    {
        public Module(string key, Func<object> viewModelFactory)
        {
            Key = key;
            ViewModelFactory = viewModelFactory;
        }

        public Module(string key, Func<object> viewModelFactory, Type viewType) : this(key, viewModelFactory)
        {
            ViewType = viewType;
        }

        public string Key { get; }

        public Func<object> ViewModelFactory { get; }

        public Type ViewType { get; }
    }

    /// <summary>What shows a region's injected modules: the UI side registers one per region.</summary>
    internal interface IRegionHost
    {
        void Add(string key, object viewModel, Type viewType);

        void Remove(string key);

        void Select(string key);
    }

    public interface IModuleManager
    {
        void Register(string regionName, IModule module);

        IModule GetModule(string regionName, string key);

        void Inject(string regionName, string key, object parameter = null);

        void Navigate(string regionName, string key);

        void Remove(string regionName, string key, bool release = true);

        void Clear(string regionName);
    }

    public class ModuleManager : IModuleManager
    {
        private readonly Dictionary<string, Region> _regions = new Dictionary<string, Region>();

        public static IModuleManager DefaultManager { get; } = new ModuleManager();

        public void Register(string regionName, IModule module) => GetRegion(regionName).Modules[module.Key] = module;

        public IModule GetModule(string regionName, string key) =>
            GetRegion(regionName).Modules.TryGetValue(key, out var module) ? module : null;

        /// <summary>Injects the module: its view model and view are created once the region is shown.</summary>
        public void Inject(string regionName, string key, object parameter = null)
        {
            // The parameter argument is ignored in this stub, unlike DevExpress, which passes it
            // to the module's view model.
            var region = GetRegion(regionName);
            if (region.Injected.ContainsKey(key) || !region.Modules.ContainsKey(key))
            {
                return;
            }
            region.Injected.Add(key, null);
            if (region.Host != null)
            {
                Show(region, key);
            }
        }

        public void Navigate(string regionName, string key)
        {
            var region = GetRegion(regionName);
            if (region.Injected.ContainsKey(key))
            {
                region.Selected = key;
                region.Host?.Select(key);
            }
        }

        /// <summary>Takes the module's view out of the region; release also disposes its view model.</summary>
        public void Remove(string regionName, string key, bool release = true)
        {
            var region = GetRegion(regionName);
            if (region.Injected.TryGetValue(key, out var viewModel))
            {
                region.Injected.Remove(key);
                region.Host?.Remove(key);
                if (release)
                {
                    (viewModel as IDisposable)?.Dispose();
                }
            }
        }

        public void Clear(string regionName)
        {
            foreach (var key in GetRegion(regionName).Injected.Keys.ToList())
            {
                Remove(regionName, key);
            }
        }

        /// <summary>Shows the modules injected so far in the new host.</summary>
        internal void SetRegionHost(string regionName, IRegionHost host)
        {
            var region = GetRegion(regionName);
            region.Host = host;
            foreach (var key in region.Injected.Keys.ToList())
            {
                Show(region, key);
            }
            if (region.Selected != null)
            {
                host.Select(region.Selected);
            }
        }

        private static void Show(Region region, string key)
        {
            var module = region.Modules[key];
            var viewModel = region.Injected[key] ?? (region.Injected[key] = module.ViewModelFactory());
            region.Host.Add(key, viewModel, module.ViewType);
        }

        private Region GetRegion(string regionName)
        {
            if (!_regions.TryGetValue(regionName, out var region))
            {
                _regions.Add(regionName, region = new Region());
            }
            return region;
        }

        private sealed class Region
        {
            public Dictionary<string, IModule> Modules { get; } = new Dictionary<string, IModule>();
            public Dictionary<string, object> Injected { get; } = new Dictionary<string, object>();
            public string Selected { get; set; }
            public IRegionHost Host { get; set; }
        }
    }

    public static class ModuleManagerExtensions
    {
        /// <summary>Registers the module if its key is new, injects it (once), then navigates to it.</summary>
        public static void RegisterOrInjectOrNavigate(this IModuleManager manager, string regionName, IModule module, object parameter = null)
        {
            if (manager.GetModule(regionName, module.Key) == null)
            {
                manager.Register(regionName, module);
            }
            manager.Inject(regionName, module.Key, parameter);
            manager.Navigate(regionName, module.Key);
        }
    }
}

// Stand-in for DevExpress.Mvvm.ModuleInjection: modules registered per region are created (view model
// and view) on injection and shown in the element bound to the region (see UIRegion); navigating
// selects an injected module's view.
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

        /// <summary>Creates the module's view model and, once the region is shown, its view.</summary>
        public void Inject(string regionName, string key, object parameter = null)
        {
            var region = GetRegion(regionName);
            if (region.Injected.ContainsKey(key) || !region.Modules.TryGetValue(key, out var module))
            {
                return;
            }
            region.Injected.Add(key, module.ViewModelFactory());
            region.Host?.Add(key, region.Injected[key], module.ViewType);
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
            foreach (var injected in region.Injected)
            {
                host.Add(injected.Key, injected.Value, region.Modules[injected.Key].ViewType);
            }
            if (region.Selected != null)
            {
                host.Select(region.Selected);
            }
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

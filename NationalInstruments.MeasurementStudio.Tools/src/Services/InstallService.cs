/*
 * Builds the list of installed Measurement Studio components once, in the constructor, by walking
 * the registry tree under the Components subkey of the key from the IMsRegistryKeys service. Each
 * subtree is searched depth-first: a key that qualifies as a component becomes an IMsComponent,
 * and any other key is searched in turn. The filled list is then served by a lookup by Guid and by
 * the Components property, which returns that same list.
 */
namespace NationalInstruments.MeasurementStudio.Tools.Services
{
	using System;
	using System.Collections.Generic;
	using Microsoft.Win32;
	using NationalInstruments.MeasurementStudio.Interfaces80;
	using NationalInstruments.MeasurementStudio.Win32;

	///<summary>
	///This class provides Measurement Studio components installation services.
	///</summary>
	internal class InstallService : ServiceProvider, IMsInstall
	{
		private const string ComponentsPath = "Components";
		private const string VersionValueName = "Version";
		private const string DescriptionValueName = "Description";
		private const string InstallDateValueName = "InstallDate";
		private const string PathValueName = "Path";

		private List<IMsComponent> _components = new List<IMsComponent>();

		///<summary>
		///Create an install object for the installed MS components.
		///</summary>
		///<param name="serviceProvider">A service provider.</param>
		public InstallService(IServiceProvider serviceProvider) : base(serviceProvider)
		{
			ParameterCheck.ValidateNotNull(serviceProvider, "serviceProvider");
			// Collect information about all Measurement Studio Components installed on the machine.
			IMsRegistryKeys registryKeys = GetService(typeof(IMsRegistryKeys)) as IMsRegistryKeys;
			if (registryKeys == null)
			{
				// Without the registry service there is nothing to read, so construction fails
				// instead of yielding an empty list.
				throw new ServiceException(typeof(IMsRegistryKeys), PublicResources.RepairOrReinstallMeasurementStudio, ErrorType.Error);
			}

			RegistryKey componentsKey = registryKeys.RegistryKey.OpenSubKey(ComponentsPath);
			foreach (string subKeyName in componentsKey.GetSubKeyNames())
			{
				RegistryKey key = componentsKey.OpenSubKey(subKeyName);
				// The prefix lets LoadComponents turn full key names into names relative to
				// Components, e.g. "...\Components\Group\Item" becomes "Group\Item".
				LoadComponents(componentsKey.Name + "\\", key);
			}
		}

		private void LoadComponents(string componentsKeyName, RegistryKey key)
		{
			ParameterCheck.ValidateNotNull(key, "key");
			if (ValidComponentRegistryKey(key))
			{
				string name = key.Name.Replace(componentsKeyName, string.Empty);
				string guid = RegistryUtility.GetStringValue(key, string.Empty);
				string version = RegistryUtility.GetStringValue(key, VersionValueName);
				string installDate = RegistryUtility.GetStringValue(key, InstallDateValueName);
				string path = RegistryUtility.GetStringValue(key, PathValueName);
				string description = RegistryUtility.GetStringValue(key, DescriptionValueName);
				try
				{
					// Any entry whose values fail to construct a component is reported as a
					// warning and skipped, so one bad entry does not stop the rest loading.
					_components.Add(new Component(name, new Guid(guid), version, description, installDate, path));
				}
				catch (Exception ex)
				{
					ExceptionHandler.HandleException(this, ex, PublicResources.RepairOrReinstallMeasurementStudio, ErrorType.Warning);
				}
			}
			else
			{
				// A key that is not a component is treated as a group and searched recursively.
				foreach (string subKeyName in key.GetSubKeyNames())
				{
					RegistryKey subkey = key.OpenSubKey(subKeyName);
					LoadComponents(componentsKeyName, subkey);
				}
			}
		}

		/// <summary>
		/// A key qualifies only when its default value parses as a Guid and all four named values
		/// exist; any exception also yields false.
		/// </summary>
		private bool ValidComponentRegistryKey(RegistryKey key)
		{
			try
			{
				new System.Guid(RegistryUtility.GetStringValue(key, string.Empty));
				if (!RegistryUtility.ValueExists(key, VersionValueName))
				{
					return false;
				}
				if (!RegistryUtility.ValueExists(key, InstallDateValueName))
				{
					return false;
				}
				if (!RegistryUtility.ValueExists(key, PathValueName))
				{
					return false;
				}
				if (!RegistryUtility.ValueExists(key, DescriptionValueName))
				{
					return false;
				}
			}
			catch
			{
				return false;
			}
			return true;
		}

		#region IMsInstall Members
		IMsComponent IMsInstall.GetComponent(Guid component)
		{
			ParameterCheck.ValidateNotEmpty(component, "component");
			// Returns the first component with a matching Guid, or null when none matches.
			foreach (IMsComponent c in _components)
			{
				if (c.Guid == component)
				{
					return c;
				}
			}
			return null;
		}

		List<IMsComponent> IMsInstall.Components
		{
			get { return _components; }
		}
		#endregion

	}
}

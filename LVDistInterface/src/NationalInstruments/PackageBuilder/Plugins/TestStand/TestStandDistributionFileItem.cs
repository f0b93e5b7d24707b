/*
 * Wraps a distribution file item. Source path, source item and plugin options are forwarded to the
 * wrapped item, while the destination path and the two NI path names are stored values given at
 * construction. Because every forwarding getter reads DistributionItem, a null wrapped item makes
 * those getters throw.
 */
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;
using System.Collections.Generic;

namespace NationalInstruments.PackageBuilder.Plugins.TestStand
{
	public class TestStandDistributionFileItem : ITestStandDistributionFileItem
	{
		public string SourceAbsolutePath => DistributionItem.SourceAbsolutePath;

		public ISourceItem SourceItem => DistributionItem.SourceItem;
		public IDistributionFileItem DistributionItem { get; }
		public string DestinationRelativePath { get; }
		public IEnumerable<IConfigurationOption> PluginConfigurationOptions => DistributionItem.PluginConfigurationOptions;
		public string NiPathName { get; }
		public string OriginalNiPathName { get; }

		/// <summary>
		/// The stored values are taken as given, so they can differ from whatever the wrapped item
		/// itself reports.
		/// </summary>
		public TestStandDistributionFileItem(IDistributionFileItem distributionItem, string destinationRelativePath,
			string niPathName, string originalNiPathName)
		{
			DistributionItem = distributionItem;
			DestinationRelativePath = destinationRelativePath;
			NiPathName = niPathName;
			OriginalNiPathName = originalNiPathName;
		}
	}
}

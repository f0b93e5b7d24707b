/*
 * Builds a help address from a base (the local help viewer scheme or the online site), a version
 * and an optional module and topic, then opens it through the shell-execute service. When the
 * launch fails with a missing file or a Win32 error, it logs the exception and shows an error box
 * whose text depends on UseOfflineHelp. UseOfflineHelp and UseHelpForVersion are read each time an
 * address is built, so changing them affects only later launches.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using DevExpress.Mvvm;
using NationalInstruments.PackageBuilder.Engine;

namespace NationalInstruments.PackageBuilder.Editor
{
    /// <summary>
    /// Helper class for launching help views.
    /// </summary>
    [SuppressMessage("Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Very simple classes with a ton of small references at initialization")]
    public sealed class HelpViewerService : IHelpViewerService
    {
        /// <summary>
        /// Base for online help, used when UseOfflineHelp is false.
        /// </summary>
        private const string OnlineHelpBaseUrl = @"www.vendor-docs.example/";
        /// <summary>
        /// Scheme prefix used when UseOfflineHelp is true, so the shell resolves the address
        /// through whatever handles this scheme.
        /// </summary>
        private const string OfflineHelpBaseUrl = @"NiHelpViewer:";

		private readonly IShellExecuteService _shellExecuteService;
        private readonly ILogger _logger;
		private readonly IMessageBoxService _messageBoxService;

        /// <summary>
        /// When <c>true</c>, the ToolHelpLauncher will open the local help launcher before the online version.
        /// </summary>
        public bool UseOfflineHelp { get; set; } = true;

        /// <summary>
        /// Creates a new help viewer service instance.
        /// </summary>
        public HelpViewerService(IShellExecuteService shellExecuteService, ILogger logger, IMessageBoxService messageBoxService)
		{
            _shellExecuteService = shellExecuteService;
            _logger = logger;
			_messageBoxService = messageBoxService;
        }

        /// <summary>
        /// Gets or sets the version of the help to launch.
        /// </summary>
        public string UseHelpForVersion { get; set; }

        /// <summary>
        /// Launches help to the default page.
        /// </summary>
        public void LaunchHelp()
        {
            // Passing null for both skips the module and topic segments, so the address is the
            // base plus a trailing slash.
            LaunchHelp(null, null);
        }

        /// <summary>
        /// Launches the help viewer.
        /// </summary>
        public void LaunchHelp(string helpModule, string topic)
        {
            var url = BuildHelpUrl(helpModule, topic);
            try
            {
                // Exceptions other than the two caught below are not handled here and reach the
                // caller.
                _shellExecuteService.Execute(url, null);
            }
            catch (Exception ex) when (ex is FileNotFoundException || ex is Win32Exception)
            {
                // The URL is logged with the exception, so the failing address is in the log even
                // when the offline message does not show it.
                _logger.LogExceptionInternally($@"Error launching help URL {url}", ex);
                var errorMessage = UseOfflineHelp
                                    ? "Error opening NI Help Viewer. Ensure that the latest version of NI Help Viewer is installed."
                                    : "Error opening Internet browser to: {0}\n\nEnsure that a default web browser is registered with your system.".FormatUserText(url);
				_messageBoxService.Show(errorMessage, @"Error Launching Help", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Appends the topic only when a module is given, and always ends with a slash: module "m"
        /// and topic "t" give base/m/t/, while a null module with topic "t" gives just base/.
        /// </summary>
        private string BuildHelpUrl(string module, string topic)
        {
            var url = new StringBuilder(GetBaseUrl());
            if (!string.IsNullOrEmpty(module))
            {
                url.Append(@"/");
                url.Append(module);
                if (!string.IsNullOrEmpty(topic))
                {
                    url.Append(@"/");
                    url.Append(topic);
                }
            }
            url.Append(@"/");
            return url.ToString();
        }

        private string GetBaseUrl()
        {
            var baseUrl = UseOfflineHelp ? OfflineHelpBaseUrl : OnlineHelpBaseUrl;
            // Falls back to the application's major.minor version, since Version.ToString(2) keeps
            // two components.
            var version = UseHelpForVersion ?? App.Version.ToString(2);

            return baseUrl + $"documentation/en/package-builder/{version}";
        }
    }
}

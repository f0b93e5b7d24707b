/*
 * Helpers shared by the menu commands. SetCommandVisibilityIfNotActivated shows a command only
 * while the license is an evaluation license or is not activated. LaunchUrl opens a web address
 * only after it answers with HTTP 200, and falls back to an alternative address otherwise.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using Microsoft.VisualStudio.Shell;
using NationalInstruments.MeasurementStudio.Interfaces80;

namespace NationalInstruments.MeasurementStudio.Tools.MenuItems
{
    internal static class MenuHelper
    {
        internal static void SetCommandVisibilityIfNotActivated(IServiceProvider service, OleMenuCommand command)
        {
            // The manager is disposed as soon as the license type has been read.
            using (var manager = new LicenseManager(service, true))
            {
                var licenseType = manager.GetLicenseType(manager.Edition);
                if (licenseType == LicenseType.EvaluationLicense || licenseType == LicenseType.NotActivatedLicense)
                {
                    command.Visible = true;
                }
                else
                {
                    command.Visible = false;
                }
            }
        }

        internal static void LaunchUrl(string url, string alternativeUrl)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(url))
                {
                    // Enables TLS 1.0, 1.1 and 1.2 process-wide before the request is made.
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                    var uriBuilder = new UriBuilder(url);
                    var request = (HttpWebRequest)WebRequest.Create(uriBuilder.Uri);
                    using (var response = (HttpWebResponse)request.GetResponse())
                    {
                        // Only 200 opens the main URL. Any other status the request does not throw
                        // on falls through to the alternative, while error statuses throw and
                        // reach the catch.
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            using (var p = Process.Start(url)) { }
                            return;
                        }
                    }
                    using (var p = Process.Start(alternativeUrl)) { }
                }
            }
            catch
            {
                // If launching the alternative also fails, the exception escapes to the caller; an
                // empty url launches nothing at all.
                using (var p = Process.Start(alternativeUrl)) { }
            }
        }
    }
}

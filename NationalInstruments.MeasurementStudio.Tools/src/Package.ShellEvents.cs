using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;

namespace NationalInstruments.MeasurementStudio.Tools
{
    internal partial class Package
    {
        #region IVsShellPropertyEvents implementation

        /// <summary>
        /// When the shell leaves its zombie state it is ready: the DTE events that the startup
        /// licence dialog and the shutdown check-in need are hooked, and the shell property events
        /// are no longer needed.
        /// </summary>
        public int OnShellPropertyChange(int propid, object var)
        {
            if (propid == (int)__VSSPROPID.VSSPROPID_Zombie && var is bool && !(bool)var)
            {
                try
                {
                    // Kept in a field: the events stop when the DTEEvents object is collected.
                    _dteEvents = DTE.Events.DTEEvents;
                    _dteEvents.OnBeginShutdown += OnBeginShutdown;
                    _dteEvents.OnStartupComplete += OnStartupComplete;

                    IVsShell shellService = GetService(typeof(SVsShell)) as IVsShell;
                    if (shellService != null)
                    {
                        shellService.UnadviseShellPropertyChanges(_shellPropertyChangesCookie);
                        _shellPropertyChangesCookie = 0;
                    }
                }
                catch (System.Exception exception)
                {
                    ExceptionHandler.HandleException(this, exception, PublicResources.RepairOrReinstallMeasurementStudio, NationalInstruments.MeasurementStudio.Interfaces80.ErrorType.VisualStudio);
                }
            }
            return VSConstants.S_OK;
        }

        #endregion
    }
}

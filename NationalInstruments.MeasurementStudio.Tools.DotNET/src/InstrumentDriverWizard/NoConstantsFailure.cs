/*
 * Reports a failure with a fixed severity and description, both read from resource strings; the
 * description's format resource is returned as is, with no arguments applied.
 */
using System;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard
{
    internal class NoConstantsFailure : IFailure
    {
        public NoConstantsFailure()
        {
        }

        String IFailure.SeverityLevel
        {
            get { return Resources.TODO; }
        }

        String IFailure.Description
        {
            get { return Resources.NoConstantsFailureFormat; }
        }
    }
}

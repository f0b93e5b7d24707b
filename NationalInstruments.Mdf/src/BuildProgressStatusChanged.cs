using System.Runtime.InteropServices;

namespace NationalInstruments.Mdf
{
    /// <summary>
    /// Callback for the progress of building a raw signal file or file set.
    /// </summary>
    /// <param name="currentTicks">The current ticks filled.</param>
    /// <param name="totalTicks">The total number of ticks to fill, "100%".</param>
    /// <param name="message">The progress status message.</param>
    /// <param name="statusType">The status type.</param>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void BuildProgressStatusChangedCallback(uint currentTicks, uint totalTicks, string message, int statusType);
}

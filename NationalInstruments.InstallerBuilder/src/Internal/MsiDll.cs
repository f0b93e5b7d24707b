/*
 * Reads a merge module's ModuleID through the Windows Installer API in msi.dll. GetMsmSignature
 * opens the package read-only, runs a one-row query on the ModuleSignature table, and copies the
 * first field of the fetched record, closing record, view and database handles in reverse order of
 * opening. A failed step or a caught exception yields an empty string rather than an error.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace NationalInstruments.InstallerBuilder.Internal
{
    internal class MsiDll
    {
        #region Constants
        const string MsiDllName = "msi.dll";
        private const uint Success = 0;
        /// <summary>
        /// A null persist argument to MsiOpenDatabase opens the database read-only.
        /// </summary>
        private const string ReadOnly = null;
        #endregion

        #region Dll Imports
        [DllImport(MsiDllName, EntryPoint = "MsiOpenDatabase", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern uint MsiOpenDatabase(string szDatabasePath, string szPersist, out uint phDatabase);

        [DllImport(MsiDllName, EntryPoint = "MsiDatabaseOpenView", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern uint MsiDatabaseOpenView(uint hDatabase, string szQuery, out uint phView);

        [DllImport(MsiDllName, EntryPoint = "MsiViewExecute", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern uint MsiViewExecute(uint phView, uint hRecord);

        [DllImport(MsiDllName, EntryPoint = "MsiViewFetch", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern uint MsiViewFetch(uint phView, out uint hRecord);

        [DllImport(MsiDllName, EntryPoint = "MsiRecordGetString", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern uint MsiRecordGetString(uint hRecord, uint iField, StringBuilder szValueBuf, ref uint pcchValueBuf);

        [DllImport(MsiDllName, EntryPoint = "MsiViewClose", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern uint MsiViewClose(uint hDatabase);

        [DllImport(MsiDllName, EntryPoint = "MsiCloseHandle", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern uint MsiCloseHandle(uint hDatabase);
        #endregion

        #region Constructors
        private MsiDll() { }
        #endregion

        #region Internal Functions
        /// <summary>
        /// Extract the signature from the msm.
        /// </summary>
        /// <param name="pathToMsm">Path to the merge module file.</param>
        /// <returns>The module signature as string if succeeds else returns an empty string.</returns>
        internal static string GetMsmSignature(string pathToMsm)
        {
            string signature = "";

            // The extension check is case-insensitive; pathToMsm must not be null, since this line
            // runs outside the try.
            if (pathToMsm.ToLower().EndsWith(".msm") && System.IO.File.Exists(pathToMsm))
            {
                try
                {
                    uint hDatabase = 0, hView = 0, hRecord = 0;
                    if (MsiOpenDatabase(pathToMsm, ReadOnly, out hDatabase) == Success)
                    {
                        if (MsiDatabaseOpenView(hDatabase, "SELECT ModuleID FROM ModuleSignature", out hView) == Success)
                        {
                            // Success is 0 and stands here as the record handle, so the query runs
                            // with no parameter record.
                            if (MsiViewExecute(hView, Success) == Success)
                            {
                                if (MsiViewFetch(hView, out hRecord) == Success)
                                {
                                    StringBuilder sb = null;
                                    uint size = 0;
                                    // The first call, with a null buffer and zero size, only
                                    // reports the string length, without the terminating null,
                                    // into size.
                                    if (MsiRecordGetString(hRecord, 1, sb, ref size) == Success)
                                    {
                                        // Adds room for the terminator; a 40-character ModuleID
                                        // gives size 40, then a 41-character buffer for the second
                                        // call.
                                        size++;
                                        sb = new StringBuilder((int)size);
                                        MsiRecordGetString(hRecord, 1, sb, ref size);
                                        if (sb != null)
                                        {
                                            signature = sb.ToString();
                                        }
                                    }
                                }
                                // Runs even when the fetch failed, in which case hRecord is still
                                // 0.
                                MsiCloseHandle(hRecord);
                            }
                            MsiCloseHandle(hView);
                        }
                        MsiCloseHandle(hDatabase);
                    }
                }
                catch (Exception)
                {
                }
            }

            // Still empty when the path is not an existing .msm file, an earlier MSI call fails,
            // or an exception was caught.
            return signature;
        }
        #endregion
    }
}

/*
 * Describes one merge module file by its path and the ModuleID signature read through MsiDll, and
 * links it to the modules it directly depends on. The constructor reads the signature once;
 * InitializeDependencies later asks the native wrapper for dependency signatures and resolves each
 * against MergeModule.CachedMergeModulesInformation, so that cache should be filled before it
 * runs. Unresolved signatures become placeholder entries flagged as bad, which keeps a dependency
 * visible even when its file is absent.
 */
using Microsoft.Win32;
using NationalInstruments.InstallerBuilder.Resources;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace NationalInstruments.InstallerBuilder.Internal
{
    internal class MergeModuleInformation
    {
        private IList<MergeModuleInformation> _dependencies;
        string _msmPath;
        bool _isInitialized;
        string _signature;
        bool _isBadMsm;
        string MissingMsmMessage = "Merge module is missing or is corrupt";
        
        /// <summary>
        /// With isMissingOrBad false the path must exist, since the Validator call sits outside the
        /// try; an unreadable file or a blank signature only marks the module bad. With it true,
        /// nothing is read and msmPath may be any text, such as the missing-module message.
        /// </summary>
        internal MergeModuleInformation(string msmPath, bool isMissingOrBad)
        {
            if (!isMissingOrBad)
            {
                Validator.ThrowIfFileNotFound(msmPath);
                _msmPath = msmPath;

                try
                {
                    _signature = MsiDll.GetMsmSignature(_msmPath);
                    _isBadMsm = string.IsNullOrWhiteSpace(_signature);
                }
                catch
                {
                    _isBadMsm = true;
                }
            }
            else
            {
                _msmPath = msmPath;
                _isBadMsm = true;
            }
        }

        internal string Path { get { return _msmPath; } }

        internal bool IsInitialized { get { return _isInitialized; } }
        internal bool IsBadMsm { get { return _isBadMsm; } }
        internal string Signature
        {
            get
            {
                if (_signature != null)
                {
                    return _signature;
                }
                // Never returns null, so callers can compare with Equals directly.
                return "";
            }
        }
        
        internal IList<MergeModuleInformation> Dependencies
        {
            get
            {
                if (_dependencies == null)
                {
                    _dependencies = new List<MergeModuleInformation>();
                }
                return _dependencies;
            }
        }

        internal void InitializeDependencies()
        {
            if (!_isInitialized)
            {
                // Set before the native call, so a failed or empty listing still counts as done
                // and a later call will not retry.
                _isInitialized = true;
                string fileNames = "";
                try
                {
                    fileNames = NativeCallsSequencer.Sequencer._buildDeveloperPartMergerNativeWrapper.ListDirectDepends(Path);
                }
                catch (Exception)
                {
                }

                List<string> dependencyIds = new List<string>();
                // Blank tokens are skipped below; repeated tokens are not merged, so each adds its
                // own entry.
                MdfHelper.SplitAndAddToList(dependencyIds, fileNames, '|');

                foreach (string token in dependencyIds)
                {
                    if (!string.IsNullOrWhiteSpace(token))
                    {
                        MergeModuleInformation requiredMsm = GetMergeModuleInfoWithSignature(token);
                        if (requiredMsm != null)
                        {
                            Dependencies.Add(requiredMsm);
                        }
                        else
                        {
                            // One of the required MSMs is missing or is a bad MSM.
                            // Create one with the signature.
                            MergeModuleInformation requiredBadMsm = new MergeModuleInformation(MissingMsmMessage, true);
                            // The placeholder carries the wanted signature, while its Path holds
                            // the message text, not a file path.
                            requiredBadMsm._signature = token;
                            Dependencies.Add(requiredBadMsm);
                        }
                    }
                }
            }
        }

        internal MergeModuleInformation GetMergeModuleInfoWithSignature(string signature)
        {
            if (!string.IsNullOrWhiteSpace(signature))
            {
                foreach (MergeModuleInformation depInfo in MergeModule.CachedMergeModulesInformation)
                {
                    // Skips this instance so a module never resolves to itself.
                    if (depInfo != this && depInfo.Signature.Equals(signature))
                    {
                        return depInfo;
                    }
                }
            }
            return null;
        }

        internal static MergeModuleInformation GetMergeModuleInfoWithSignature(MergeModule msm)
        {
            if (msm != null)
            {
                foreach (MergeModuleInformation depInfo in MergeModule.CachedMergeModulesInformation)
                {
                    // Matches on path compared after lower-casing and trimming, or on equal
                    // signature, returning the first cache entry that fits.
                    if (depInfo.Path.ToLower().Trim().Equals(msm.Path.ToLower().Trim()) || depInfo.Signature.Equals(msm.Signature))
                    {
                        return depInfo;
                    }
                }
            }
            return null;
        }

        internal string GetSignatureId1()
        {
            if (!string.IsNullOrWhiteSpace(Signature))
            {
                string[] tokens = Signature.Split('.');
                // Takes the text after the last dot; a signature with no dot is returned whole.
                return tokens[tokens.Length - 1];
            }
            return "";
        }

        internal string GetSignatureId2()
        {
            string fileNameOnly = GetSignatureId1();
            if (!string.IsNullOrWhiteSpace(fileNameOnly))
            {
                // The last segment must parse as a Guid or this constructor throws; for example
                // 0A1B2C3D4E5F60718293A4B5C6D7E8F9 becomes 0a1b2c3d_4e5f_6071_8293_a4b5c6d7e8f9.
                Guid g = new Guid(fileNameOnly);
                return g.ToString("D").Replace('-', '_');
            }
            return "";
        }
    }
}

/*
 * Writes the build configuration file for a distribution as the build goes on. BeginBuildConfig
 * must be called first: it creates or truncates the file and writes the heading and installer
 * blocks. The section writers for files, products and merge modules are then called in turn, and
 * EndBuildConfig or EndBuildConfigSilent closes the file. Every line goes through the Writer
 * property, which throws until the file has been opened. Each item is written as "Key: value", the
 * same layout the reader's GetItemValue strips off.
 */
using System;
using System.IO;
using NationalInstruments.InstallerBuilder;
using NationalInstruments.InstallerBuilder.Internal;
using System.Security.Cryptography;

namespace NationalInstruments.InstallerBuilder.Internal
{
    internal class BuildOutputConfigFileWriter :BuildOutputConfigFile, IDisposable
    {
        StreamWriter _writer;
        DateTime _startTime;
        bool _disposed;

        internal BuildOutputConfigFileWriter(Distribution dist) : base(dist)
        {
            _startTime = DateTime.Now;
        }

        #region Properties

        /// <summary>
        /// Throws through Validator until InitWriter has set Initialized. After the file is closed,
        /// Initialized stays true, so this returns null.
        /// </summary>
        internal TextWriter Writer
        {
            get
            {
                if (!Initialized)
                {
                    Validator.ThrowBuildOutputConfigFileNotCreatable(ConfigFile);
                }
                return _writer;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The installer block writes Type, then Version, then InstallerId; the reader's
        /// ValidateInstallerProjectId looks for Version before InstallerId, so this order must be
        /// kept.
        /// </summary>
        internal void BeginBuildConfig()
        {
            InitWriter();
            WriteBlock(HeadingInfo);
            WriteItem(ToolVersion, VersionHelper.GetVersion().ToString());
            WriteItem(BuildStartedAt, DateTime.Now.ToString("G"));
            WriteBlockSeparator();

            WriteBlock(InstallerInformationHeading);
            WriteItem(InstallerInfo, Distribution.InstallerObject.GetType().Name);
            WriteItem("Version", Distribution.UserInstaller.ProductVersion.ToString());
            WriteItem(InstallerId, Validator.GetGuidString(Distribution.Id));
            WriteBlockSeparator();
        }

        private void InitWriter()
        {
            // Path is BuildDirectoryInternal, then VolumeLabel, then the config file name, joined
            // with backslashes.
            string dir = Distribution.BuildOutputSettings.BuildDirectoryInternal + "\\" + Distribution.BuildOutputSettings.VolumeLabel;
            _configFile = dir + "\\" + ConfigFileName;

            FileStream fileStream = null;

            // A file left by an earlier build is truncated rather than appended to; otherwise the
            // missing directory is created first so File.Create can succeed.
            if (!File.Exists(ConfigFile))
            {
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                fileStream = File.Create(ConfigFile);
            }
            else
            {
                fileStream = File.Open(ConfigFile, FileMode.Truncate, FileAccess.Write);
            }
            if (fileStream != null)
            {
                _writer = new StreamWriter(fileStream);
                
                Initialized = true;
            }
            else
            {
                Validator.ThrowBuildOutputConfigFileNotCreatable(ConfigFile);
                Initialized = false;
            }
        }

        internal void WriteBlockSeparator()
        {
            // Seventy dashes; the line starts with BlockLine, so the reader's files loop stops
            // here.
            this.Writer.WriteLine("----------------------------------------------------------------------");
        }

        internal void WriteItem(string item, string value)
        {
            Writer.WriteLine(GetString(item, value));
        }

        /// <summary>
        /// For example, item "Checksum" and value "abc" give "Checksum: abc".
        /// </summary>
        internal string GetString(string item, string value)
        {
            return string.Format("{0}: {1}", item, value);
        }

        internal void WriteBlock(string line)
        {
            Writer.WriteLine(line);
        }

        /// <summary>
        /// Appends a completion timestamp before closing. Once the file is closed the Writer
        /// property returns null, so a repeated call does nothing.
        /// </summary>
        internal void EndBuildConfig()
        {
            if (Writer != null)
            {
                WriteBlock("Build completed at " + DateTime.Now.ToString("G"));
                
                EndBuildConfigSilent();
            }
        }

        /// <summary>
        /// Closes the file without the completion line. It is also a no-op after the first close,
        /// because _writer is then null.
        /// </summary>
        internal void EndBuildConfigSilent()
        {
            if (Writer != null)
            {
                Writer.Flush();
                Writer.Close();
                _writer = null;
            }
        }

        internal void WriteFilesInformation()
        {
            // With no user files the whole section, heading included, is left out, and the reader
            // then returns an empty file list.
            if (Distribution.UserInstaller.UserFiles.Count > 0)
            {
                WriteBlock(FilesAdded);
                foreach (FileEntry file in Distribution.UserInstaller.UserFiles)
                {
                    WriteFileInformation(file);
                }
                WriteBlockSeparator();
            }
        }

        /// <summary>
        /// Writes a blank line and the record heading, then seven items whose order ReadFiles
        /// depends on.
        /// </summary>
        private void WriteFileInformation(FileEntry file)
        {
            WriteBlock("");
            WriteBlock(FileItem);
            WriteItem(FileName, file.FileName);
            WriteItem(TargetPath, file.TargetPath.Path);
            WriteItem(TargetPathType, file.TargetPath.PathType.ToString());
            WriteItem(TargetPathRoot, file.TargetPath.RootPath);
            WriteItem(InstallerComponentGuid, Validator.GetGuidString(file.ComponentGuid));
            WriteItem(InstallerComponentKey,file.ComponentKey);

            WriteItem(FileChecksum, file.Checksum);
        }

        /// <summary>
        /// No separator follows the products section.
        /// </summary>
        internal void WriteAddedNIProductsInformation()
        {
            if (Distribution.SelectedProducts.Count > 0)
            {
                WriteBlock(PropductsAdded);
                foreach (ProductSelection selectedProduct in Distribution.SelectedProducts)
                {
                    WriteProductsInfo(selectedProduct);
                }
            }
        }

        private void WriteProductsInfo(ProductSelection selectedProduct)
        {
            WriteBlock("");
            WriteBlock(ProductHeading);
            WriteItem(ProductId, selectedProduct.Product.Id);
            WriteItem(ProductFlavor, selectedProduct.ProductFlavor.Id);
            WriteItem(ProductUpgradeCode, Validator.GetToStringNonNull(selectedProduct.Product.UpgradeCode));
            WriteItem("Version", selectedProduct.Product.Version.ToString());

            // The block is written only when the two counts differ. For example, a flavor with
            // three soft dependencies, one of them in SoftDependenciesToRemove, gets a block
            // listing the other two; if all three are in the list the counts are equal and no
            // block is written.
            if (selectedProduct.SoftDependenciesToRemove.Count != selectedProduct.ProductFlavor.SoftDependecies.Count)
            {
                WriteBlock(SoftDependenciesAdded);
                foreach (ISoftDependency softDependency in selectedProduct.ProductFlavor.SoftDependecies)
                {
                    if (!selectedProduct.SoftDependenciesToRemove.Contains(softDependency))
                    {
                        WriteSoftDependencyInfo(softDependency);
                    }
                }
                // The closing line must equal BlockLine exactly, because ReadInstallers ends the
                // dependency list with an exact Equals test.
                WriteBlock(BlockLine);
            }
        }

        private void WriteSoftDependencyInfo(ISoftDependency softDependency)
        {
            WriteItem(SoftDependencyId, Validator.GetToStringNonNull(softDependency.DependencyProduct.Id));
            WriteItem(SoftDependencyUpgradeCode, Validator.GetToStringNonNull(softDependency.CorePartUpgradeCode));
            WriteItem(SoftDependencyVersion, Validator.GetToStringNonNull(softDependency.DependencyProduct.Version));
        }

        internal void WriteMergeModulesInformation()
        {
            if (Distribution.UserInstaller.MergeModules.Count > 0)
            {
                WriteBlock(MergeModulesAdded);
                foreach (MergeModule msm in Distribution.UserInstaller.MergeModules)
                {
                    WriteMergeModuleInformation(msm);
                }
                WriteBlockSeparator();
            }
        }

        private void WriteMergeModuleInformation(MergeModule msm)
        {
            WriteBlock("");
            WriteBlock(MergeModuleItem);
            WriteItem(MsmPath, msm.Path);
            // The checksum is computed from the merge module file on disk at the time this runs.
            WriteItem(FileChecksum, NativeCallsSequencer.Sequencer.GetChecksum(msm.Path));
        }

        #endregion

        #region IDisposable

        public bool Initialized { get; set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only closes the stream; Initialized is left as it was.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                if (disposing)
                {
                    if (_writer != null)
                    {
                        _writer.Close();
                        _writer = null;
                    }
                }
                _disposed = true;
            }
        }

        #endregion
    }
}

/*
 * Reads back a build configuration file written by the writer in this document: it checks that the
 * file belongs to the expected installer, then parses the list of application files and the list
 * of selected products with their soft dependencies. The constructor does all parsing at once: it
 * opens the file, validates the project id, reads the files, then reads the products. Each section
 * reader rewinds the stream to the start and scans forward for its heading, so the sections can be
 * parsed in any order. Values are taken from lines by position, never by checking the key text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NationalInstruments.InstallerBuilder;
using NationalInstruments.InstallerBuilder.Internal;
using System.Security.Cryptography;

namespace NationalInstruments.InstallerBuilder.Internal
{
    internal class BuildOutputConfigFileReader : BuildOutputConfigFile
    {
        #region Instance variables

        StreamReader _reader;
        IList<FileEntryInformation> _applicationFiles;
        Version _installerVersion;

        #endregion

        /// <summary>
        /// Throws through Validator if installerId is not a valid Guid, before the file is opened.
        /// The file is opened and fully parsed here, and stays open until CloseReader is called.
        /// </summary>
        internal BuildOutputConfigFileReader(Guid installerId, string buildConfigFile)
        {
            Validator.ThrowIfInvalidGuid(installerId, "Installer.Id");
            _configFile = buildConfigFile;

            InitReader(installerId);
        }

        #region Properties

        /// <summary>
        /// Throws through Validator while ReaderInitialized is false, that is before InitReader
        /// sets it or after CloseReader clears it.
        /// </summary>
        internal StreamReader Reader
        {
            get
            {
                if (!ReaderInitialized)
                {
                    Validator.ThrowBuildOutputConfigFileNotCreatable(ConfigFile);
                }
                return _reader;
            }
        }

        bool ReaderInitialized { get; set; }

        IList<ProductSelection> _selections = null;

        public IList<ProductSelection> Selections
        {
            get
            {
                return _selections;
            }
        }

        /// <summary>
        /// InitReader already fills this, so the lazy read runs only if the list is null.
        /// </summary>
        internal IList<FileEntryInformation> ApplicationFiles
        {
            get
            {
                if(_applicationFiles == null)
                {
                    _applicationFiles = ReadFiles();
                }
                return _applicationFiles;
            }
        }

        /// <summary>
        /// Null unless ValidateInstallerProjectId found the installer heading and a Version line
        /// after it.
        /// </summary>
        internal Version InstallerVersion
        {
            get
            {
                return _installerVersion;
            }
        }

        #endregion

        private void InitReader(Guid installerId)
        {
            _reader = new StreamReader(new FileStream(_configFile, FileMode.Open));
            // Must be set before the steps below, because they read through the Reader property,
            // which throws while this flag is false.
            this.ReaderInitialized = true;

            // Reads forward from the start of the file without rewinding, so it has to run first,
            // while the stream is still at position 0.
            ValidateInstallerProjectId(installerId);
            _applicationFiles = ReadFiles();
            _selections = ReadInstallers();
        }

        /// <summary>
        /// Finds the line equal to the products heading, then turns every product record after it
        /// into a ProductSelection whose flavor is built from the Id, Flavor, UpgradeCode and
        /// Version lines, and returns the list, which is empty if the heading is absent.
        /// </summary>
        private IList<ProductSelection> ReadInstallers()
        {
            IList<ProductSelection> selections = new List<ProductSelection>();

            #region Adding Files

            // The StreamReader buffers data ahead of its position, so setting the stream position
            // alone is not enough; dropping the buffer makes the next ReadLine start at the
            // beginning of the file.
            Reader.BaseStream.Position = 0;
            Reader.DiscardBufferedData();

            bool found_files = false;
            while (!Reader.EndOfStream)
            {
                string s = Reader.ReadLine();
                // Exact match here, while the files section is found with StartsWith.
                if (s == PropductsAdded)
                {
                    found_files = true;
                    break;
                }
            }

            if (found_files)
            {
                while (!Reader.EndOfStream)
                {
                    string line = Reader.ReadLine();
                    // After the heading is found the loop runs to the end of the file, skipping
                    // blank lines and any line that is not a product heading.
                    if (!string.IsNullOrEmpty(line) && line.StartsWith(ProductHeading))
                    {
                        try
                        {
                            // product info
                            string productId = GetItemValue(Reader.ReadLine(), ProductId);
                            string flavorId = GetItemValue(Reader.ReadLine(), ProductFlavor);
                            // Throws FormatException if the text is not a Guid; the catch below
                            // then drops this product and scanning resumes on the next lines.
                            Guid upgradeCode = new Guid(GetItemValue(Reader.ReadLine(), ProductUpgradeCode));
                            Version version = new Version(GetItemValue(Reader.ReadLine(), ProductVersion));

                            IProductFlavor flavor = NationalInstruments.InstallerBuilder.Internal.ProductFlavor.CreateDummyProductFlavor(productId, "", "", version, upgradeCode, flavorId);

                            ProductSelection selection = new ProductSelection();
                            selection._productFlavor = flavor;
                            // The selection is added only when the dummy flavor's product carries
                            // the upgrade code read from the file; the soft dependencies read
                            // below still go into the same selection object, so added selections
                            // get them too.
                            if (flavor != null && flavor.Product.UpgradeCode == upgradeCode)
                            {
                                selections.Add(selection);
                                
                            }
                            line = Reader.ReadLine();

                            // The writer emits this line only for products with a soft dependency
                            // block; otherwise the line read here is the blank line before the
                            // next record and it is skipped.
                            if (line.Equals(SoftDependenciesAdded))
                            {
                                line = Reader.ReadLine();
                                // Each pass reads one dependency as three lines, Id, UpgradeCode
                                // and Version, until a line equal to exactly ten dashes.
                                while (!line.Equals(BlockLine))
                                {
                                    string id = GetItemValue(line, SoftDependencyId);
                                    string upgradeCodeString = GetItemValue(Reader.ReadLine(), SoftDependencyUpgradeCode);
                                    Guid upgradeCodeDependency = new Guid(upgradeCodeString);
                                    Version versionDependency = new Version(GetItemValue(Reader.ReadLine(), SoftDependencyVersion));
                                    selection.SoftDependenciesToRemove.Add(new SoftDependencyInternal(id, upgradeCodeDependency, versionDependency));
                                    line = Reader.ReadLine();
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            #endregion
            return selections;
        }

        /// <summary>
        /// Scans from the current position to the installer heading; if no heading is present the
        /// method returns without checking anything. Otherwise it records the first line starting
        /// with Version as the installer version, then compares the first line starting with
        /// InstallerId with the expected id.
        /// </summary>
        private void ValidateInstallerProjectId(Guid installerProjectId)
        {
            //find the heading
            bool id_found = false;
            while (!Reader.EndOfStream)
            {
                string s = Reader.ReadLine();
                if (s == InstallerInformationHeading)
                {
                    id_found = true;
                    break;
                }
            }

            if (id_found)
            {
                //Find the Version
                while (!Reader.EndOfStream)
                {
                    string s = Reader.ReadLine();
                    // "Version" also starts the product version lines, but this section comes
                    // first in the file, so the installer's own Version line is reached before any
                    // product record.
                    if (!string.IsNullOrEmpty(s) && s.StartsWith(InstallerVersionInfo))
                    {
                        _installerVersion = new Version(GetItemValue(s, InstallerVersionInfo));
                        break;
                    }
                }

                //Find the id
                bool found = false;
                while (!Reader.EndOfStream)
                {
                    string s = Reader.ReadLine();
                    if (!string.IsNullOrEmpty(s) && s.StartsWith(InstallerId))
                    {
                        string projectIdFromConfig = GetItemValue(s, InstallerId);
                        // Both Guids are boxed, so object.Equals compares their values.
                        if (object.Equals(installerProjectId, new Guid(projectIdFromConfig)))
                        {
                            found = true;
                            break;
                        }
                        else
                        {
                            // A mismatched id stops the search at once, and found stays false.
                            break;
                        }
                    }
                }
                // Reached with found false either when the id differs or when no InstallerId line
                // follows the version, so both cases throw.
                if (!found)
                {
                    Validator.ThrowInvalidProjectId();
                }
            }
        }

        /// <summary>
        /// Finds the first line starting with the files heading, then reads one
        /// FileEntryInformation per FileItem line and stops at the first line starting with ten
        /// dashes. Uses the _reader field directly rather than the Reader property, so no
        /// initialization check is made here.
        /// </summary>
        private IList<FileEntryInformation> ReadFiles()
        {
            IList<FileEntryInformation> files = new List<FileEntryInformation>();

            #region Adding Files

            _reader.BaseStream.Position = 0;
            _reader.DiscardBufferedData();

            bool found_files = false;
            while (!_reader.EndOfStream)
            {
                string s = _reader.ReadLine();
                if (!string.IsNullOrEmpty(s) && s.StartsWith(FilesAdded))
                {
                    found_files = true;
                    break;
                }
            }


            if (found_files)
            {
                while (!_reader.EndOfStream)
                {
                    string s = _reader.ReadLine();
                    // Each record after the FileItem line is read as FileName, the three path
                    // lines, ComponentGuid, ComponentKey and Checksum, matching the order written
                    // by WriteFileInformation.
                    if (!string.IsNullOrEmpty(s) && s.StartsWith(FileItem))
                    {
                        FileEntryInformation item = new FileEntryInformation();

                        s = _reader.ReadLine();
                        item.FileName = GetItemValue(s, FileName);

                        ReadNextItemAsInstallationPath(_reader, item);

                        s = _reader.ReadLine();
                        item.ComponentGuid = GetItemValue(s, InstallerComponentGuid);

                        s = _reader.ReadLine();
                        item.ComponentKey = GetItemValue(s, InstallerComponentKey);

                        s = _reader.ReadLine();
                        item.FileChecksum = GetItemValue(s, FileChecksum);

                        files.Add(item);
                    }
                    else if(!string.IsNullOrEmpty(s) && s.StartsWith(BlockLine))
                    {
                        break;
                    }
                }
            }
            #endregion
            return files;
        }

        /// <summary>
        /// Reads three lines in a fixed order and builds the path with MdfHelper.GetPath: the value
        /// of the TargetPath line is passed as targetPathRoot, the TargetPathType value as the type
        /// string, and the value of the TargetPathRoot line as relativePath.
        /// </summary>
        private void ReadNextItemAsInstallationPath(StreamReader reader, FileEntryInformation item)
        {
            string line = reader.ReadLine();
            string targetPathRoot = GetItemValue(line, TargetPath);
            line = reader.ReadLine();
            string targetPathType = GetItemValue(line, TargetPathType);
            line = reader.ReadLine();
            string relativePath = GetItemValue(line, TargetPathRoot);

            InstallationPath path = MdfHelper.GetPath(null, targetPathType, targetPathRoot, relativePath);
            item.TargetPath = path;
        }

        /// <summary>
        /// Drops the key and the ": " that follows it. For example, with name "FileName" (8
        /// characters) and line "FileName: a.dll", the substring from index 10 gives "a.dll". A
        /// line of 10 characters or fewer, such as "FileName: ", gives "". The key text itself is
        /// not checked, so a line with a different key of the same length gives a value too.
        /// </summary>
        private string GetItemValue(string line, string name)
        {
            if (line.Length <= name.Length + 2)
            {
                return "";
            }
            return line.Substring(name.Length + 2);
        }

        /// <summary>
        /// Goes through the Reader property, so once the reader has been closed a second call
        /// reaches the Validator call in that property instead of returning quietly.
        /// </summary>
        internal void CloseReader()
        {
            if (Reader != null)
            {
                Reader.Close();
                _reader = null;
                this.ReaderInitialized = false;
            }
        }
    }
}

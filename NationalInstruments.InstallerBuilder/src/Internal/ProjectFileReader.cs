namespace NationalInstruments.InstallerBuilder.Internal
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using System.Xml;

    /// <summary>
    /// Class to help reading project files.
    /// </summary>
    internal class ProjectFileReader
    {
        private string _rootNodeName;
        private XmlNode _installerNode;
        private XmlDocument _documentNode;
        private XmlNode _projectNode;

        /// <summary>
        /// Initializes a new instance of the ProjectFileReader class.
        /// </summary>
        /// <param name="documentNode">XmlDocument root node.</param>
        /// <param name="rootNodeName">Root node name.</param>
        internal ProjectFileReader(XmlDocument documentNode, string rootNodeName)
        {
            _documentNode = documentNode;
            _rootNodeName = rootNodeName;
            // Matches only when the document element itself is named InstallerBuilderProject;
            // otherwise ProjectNode is null.
            _projectNode = documentNode.SelectSingleNode("InstallerBuilderProject");
            // rootNodeName is spliced into the XPath, so it must be a plain element name. This
            // finds the first child with that name under the document element, whatever that
            // element is called, and yields null if there is none.
            _installerNode = documentNode.SelectSingleNode("*/" + rootNodeName);
        }

        /// <summary>
        /// Gets project file document.
        /// </summary>
        internal XmlDocument DocumentNode
        {
            get
            {
                return this._documentNode;
            }
        }

        /// <summary>
        /// Gets root installer node.
        /// </summary>
        internal XmlNode RootInstallerNode
        {
            get
            {
                return this._installerNode;
            }
        }

        /// <summary>
        /// Gets project node.
        /// </summary>
        internal XmlNode ProjectNode
        {
            get
            {
                return this._projectNode;
            }
        }

        /// <summary>
        /// Gets TargetDirectoryInformation from the project file.
        /// </summary>
        /// <param name="node">The target directory information node.</param>
        /// <returns>Target directory information from the project file.</returns>
        public static object GetTargetDirectoryFromXml(XmlNode node)
        {
            TargetDirectoryInformation targetSelection = null;

            if (node != null)
            {
                // A missing or unreadable TargetPath gives null. In that case no
                // TargetDirectoryInformation is built, and the method returns null rather than an
                // object with a default path.
                InstallationPath targetPath = ProjectFileReader.GetInstallationPath(node, "TargetPath", null);
                if (targetPath != null)
                {
                    targetSelection = new TargetDirectoryInformation(targetPath);
                    // A missing, blank or non-boolean IsUnlockDirectory reads as false.
                    targetSelection.IsUnlockDirectory = ProjectFileReader.GetBoolean(node, "IsUnlockDirectory", false);
                }
            }

            return targetSelection;
        }

        /// <summary>
        /// Gets launch condition settings.
        /// </summary>
        /// <param name="node">Xml node to read from.</param>
        /// <returns>Launch condition settings from the project file.</returns>
        internal static InstallerLaunchCondition GetInstallerLaunchCondition(XmlNode node)
        {
            // Always returns an instance; an absent node leaves it at its constructed defaults.
            InstallerLaunchCondition installerLaunchCondition = new InstallerLaunchCondition();
            if (node != null)
            {
                ((ISerializableObject)installerLaunchCondition).LoadObjectFromXml(node);
            }

            return installerLaunchCondition;
        }

        /// <summary>
        /// Gets the summary properties from project file.
        /// </summary>
        /// <param name="node">Xml node to read from.</param>
        /// <param name="xPath">xPath.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>Returns the summary properties from file.</returns>
        internal static SummaryProperties GetSummaryProperties(XmlNode node, string xPath, SummaryProperties defaultValue)
        {
            // Fields are written onto the defaultValue instance itself, so the caller's object is
            // changed and that same instance is returned.
            SummaryProperties summaryProps = defaultValue;
            if (node != null)
            {
                try
                {
                    // Each missing element becomes an empty string, overwriting whatever
                    // defaultValue held.
                    summaryProps.Title = ProjectFileReader.GetInnerText(node, "Title", string.Empty);
                    summaryProps.Subject = ProjectFileReader.GetInnerText(node, "Subject", string.Empty);
                    summaryProps.Keywords = ProjectFileReader.GetInnerText(node, "Keywords", string.Empty);
                    summaryProps.Comments = ProjectFileReader.GetInnerText(node, "Comments", string.Empty);
                    summaryProps.Author = ProjectFileReader.GetInnerText(node, "Author", string.Empty);
                    summaryProps.ApplicationName = ProjectFileReader.GetInnerText(node, "ApplicationName", string.Empty);
                    // Security names match case-insensitively and fall back to NoRestriction when
                    // absent or unparseable.
                    summaryProps.Security = (SummarySecurity)ProjectFileReader.GetEnumValue(node, "Security", typeof(SummarySecurity), SummarySecurity.NoRestriction);
                }
                catch
                {
                    summaryProps = defaultValue;
                }
            }

            return summaryProps;
        }

        /// <summary>
        /// Gets the ARP settings.
        /// </summary>
        /// <param name="node">Xml node to read from.</param>
        /// <param name="xPath">xPath.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>Returns the ARP settings from file.</returns>
        internal static WindowsProgramsSettings GetARPSettings(XmlNode node, string xPath, WindowsProgramsSettings defaultValue)
        {
            // Writes into the caller's defaultValue instance. An absent element sets its field to
            // an empty string rather than keeping the prior value.
            WindowsProgramsSettings arpSettings = defaultValue;
            if (node != null)
            {
                arpSettings.PublisherContact = ProjectFileReader.GetInnerText(node, "PublisherContact", string.Empty);
                arpSettings.HelpUrl = ProjectFileReader.GetInnerText(node, "HelpUrl", string.Empty);
                arpSettings.SupportUrl = ProjectFileReader.GetInnerText(node, "SupportUrl", string.Empty);
                arpSettings.ProductUpdatesUrl = ProjectFileReader.GetInnerText(node, "ProductUpdatesUrl", string.Empty);
                arpSettings.Comments = ProjectFileReader.GetInnerText(node, "Comments", string.Empty);
                arpSettings.SupportPhone = ProjectFileReader.GetInnerText(node, "SupportPhone", string.Empty);
            }

            return arpSettings;
        }

        /// <summary>
        /// Gets installation path from xml file.
        /// </summary>
        /// <param name="node">Xml node to read from.</param>
        /// <param name="xPath">xPath.</param>
        /// <param name="defaultValueOnError">Default value.</param>
        /// <returns>Returns the Installation path from file.</returns>
        internal static InstallationPath GetInstallationPath(XmlNode node, string xPath, InstallationPath defaultValueOnError)
        {
            InstallationPath installPath = defaultValueOnError;

            if (node != null)
            {
                // xPath is resolved relative to node. PathType, Path and RootPath are then read
                // beneath that child, each empty when absent.
                XmlNode childNode = node.SelectSingleNode(xPath);
                if (childNode != null)
                {
                    try
                    {
                        string type = ProjectFileReader.GetInnerText(childNode, "PathType", string.Empty);
                        string path = ProjectFileReader.GetInnerText(childNode, "Path", string.Empty);
                        string rootPath = ProjectFileReader.GetInnerText(childNode, "RootPath", string.Empty);
                        // Any exception from reading or from MdfHelper.GetPath falls back to
                        // defaultValueOnError.
                        installPath = MdfHelper.GetPath(defaultValueOnError, type, path, rootPath);
                    }
                    catch
                    {
                        installPath = defaultValueOnError;
                    }
                }
            }

            return installPath;
        }

        /// <summary>
        /// Gets the dword value.
        /// </summary>
        /// <param name="node">Xml node to read from.</param>
        /// <param name="xPath">xPath.</param>
        /// <returns>Unsigned value.</returns>
        internal static uint GetDWord(XmlNode node, string xPath)
        {
            // A missing or empty element reads as "0", giving 0. Text that is not a non-negative
            // integer up to 4294967295 makes uint.Parse throw FormatException or
            // OverflowException, which is not caught here.
            return uint.Parse(GetPropertyString(node, xPath, "0"));
        }

        /// <summary>
        /// Gets the string property.
        /// </summary>
        /// <param name="node">Xml node to read from.</param>
        /// <param name="xPath">xPath.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>string.</returns>
        internal static string GetPropertyString(XmlNode node, string xPath, string defaultValue = "")
        {
            string s = defaultValue;
            if (node != null)
            {
                try
                {
                    s = ProjectFileReader.GetInnerText(node, xPath, string.Empty);
                    // Empty text counts as absent, but whitespace-only text is returned as is.
                    if (String.IsNullOrEmpty(s))
                    {
                        s = defaultValue;
                    }
                }
                catch
                {
                    // An invalid XPath expression throws inside GetInnerText and also yields the
                    // default.
                    s = defaultValue;
                }
            }

            return s;
        }

        /// <summary>
        /// Gets XmlNode based on object property.
        /// </summary>
        /// <param name="node">Xml node to read from.</param>
        /// <param name="propertyName">Property name.</param>
        /// <returns>XmlNode.</returns>
        internal static XmlNode SelectSingleNodeThatMatchesObjectProperty(XmlNode node, string propertyName)
        {
            XmlNode returnNode = null;

            if (node != null && propertyName != null && propertyName != null)
            {
                // propertyName is evaluated as an XPath expression relative to node.
                XmlNode childNode = node.SelectSingleNode(propertyName);
                if (childNode != null)
                {
                    // The name check keeps only a direct match. For "Products/Item",
                    // SelectSingleNode may find an Item element, but its Name is "Item", not
                    // "Products/Item", so null is returned.
                    if (childNode.Name == propertyName)
                    {
                        returnNode = childNode;
                    }
                }
            }

            return returnNode;
        }

        /// <summary>
        /// Get the installer file name.
        /// </summary>
        /// <param name="node">Xml node to read from.</param>
        /// <param name="xPath">xPath.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>InstallerFileName.</returns>
        internal static InstallerFileName GetInstallerFileName(XmlNode node, string xPath, InstallerFileName defaultValue)
        {
            InstallerFileName fileName = defaultValue;
            if (node != null)
            {
                XmlNode childNode = node.SelectSingleNode(xPath);
                if (childNode != null)
                {
                    try
                    {
                        // Missing elements give empty names; an exception from the
                        // InstallerFileName constructor falls back to defaultValue.
                        String msiFileName = ProjectFileReader.GetInnerText(childNode, "UserMsiFileName", string.Empty);
                        String cabFileName = ProjectFileReader.GetInnerText(childNode, "UserCabFileName", string.Empty);
                        fileName = new InstallerFileName(msiFileName, cabFileName);
                    }
                    catch
                    {
                        fileName = defaultValue;
                    }
                }
            }

            return fileName;
        }

        /// <summary>
        /// Get Guid from the Xml node.
        /// </summary>
        /// <param name="node">Xml node to read from.</param>
        /// <param name="xPath">xPath.</param>
        /// <param name="defaultGuid">Default Guid.</param>
        /// <returns>Guid.</returns>
        internal static Guid GetGuidFromXmlNode(XmlNode node, string xPath, Guid defaultGuid)
        {
            Guid guid = defaultGuid;
            if (node != null)
            {
                // The default's string form is the fallback, so a missing or empty element yields
                // defaultGuid. Malformed text makes the Guid constructor throw FormatException,
                // which is not caught.
                guid = new Guid(GetPropertyString(node, xPath, guid.ToString()).ToString());
            }

            return guid;
        }

        /// <summary>
        /// Gets version from the Xml node.
        /// </summary>
        /// <param name="node">Xml node to read from.</param>
        /// <param name="xPath">xPath.</param>
        /// <param name="defaultVersion">Default version.</param>
        /// <returns>version.</returns>        
        internal static Version GetVersionFromXmlNode(XmlNode node, string xPath, Version defaultVersion)
        {
            Version version = defaultVersion;
            if (node != null)
            {
                XmlNode childNode = node.SelectSingleNode(xPath);
                if (childNode != null)
                {
                    // Unlike the other getters, a present but empty or malformed element is not
                    // defaulted: Version.Parse throws. For example "1.2" parses, while "1" or ""
                    // throw.
                    version = Version.Parse(childNode.InnerText);
                }
            }

            return version;
        }

        /// <summary>
        /// Gets the Selected products from the Xml stream(document).
        /// </summary>
        /// <param name="node">Xml node to read from.</param>
        /// <param name="parentNodeName">Parent node name.</param>
        /// <param name="childNodeName">Child node name.</param>
        /// <param name="defaultList">Default list.</param>
        /// <returns>List of products.</returns>
        internal static IList<ProductSelection> GetSelectedProductsFromXmlReader(XmlNode node, string parentNodeName, string childNodeName, IList<ProductSelection> defaultList)
        {
            IList<ProductSelection> selectedProducts = defaultList;
            // Only a direct child named parentNodeName is accepted; otherwise defaultList is
            // returned unchanged.
            node = ProjectFileReader.SelectSingleNodeThatMatchesObjectProperty(node, parentNodeName);
            if (node != null)
            {
                // Every child node, including comments, is handed to LoadObjectFromXml.
                foreach (XmlNode productNode in node.ChildNodes)
                {
                    ProductSelection productSelection = new ProductSelection();
                    productSelection.LoadObjectFromXml(productNode);
                    if (productSelection != null)
                    {
                        // Items are appended to defaultList itself, so the caller's list grows,
                        // and a second call with the same list adds the products again.
                        // defaultList must not be null when the parent node exists.
                        selectedProducts.Add(productSelection);
                    }
                }
            }

            return selectedProducts;
        }

        /// <summary>
        /// Deserialize object from XmlNode based on the type. Recursively deserialize the object's property.
        /// </summary>
        /// <param name="node">Xml node to read from.</param>
        /// <param name="type">Property type.</param>
        /// <param name="defaultObject">Default object.</param>
        /// <returns>Desrialized object.</returns>
        internal static object Deserialize(XmlNode node, Type type, object defaultObject = null)
        {
            object returnObject = defaultObject;
            if (node != null && type != null)
            {
                // defaultObject is reused only when its runtime type equals type exactly; an
                // instance of a derived type is replaced by a new one.
                if ((returnObject == null) || (returnObject.GetType() != type))
                {
                    returnObject = MdfHelper.CreateInstance(type);
                }

                // List instances are returned as created, without reading any child nodes.
                if ((returnObject != null) && !(returnObject is IList))
                {
                    foreach (XmlNode objectNode in node.ChildNodes)
                    {
                        if (objectNode != null)
                        {
                            // Child element names map to public properties by exact,
                            // case-sensitive name; unmatched elements are ignored.
                            PropertyInfo propertyInfo = type.GetProperty(objectNode.Name);
                            if (propertyInfo != null)
                            {
                                if (propertyInfo.PropertyType == typeof(string))
                                {
                                    propertyInfo.SetValue(returnObject, objectNode.InnerText, null);
                                }
                                else if (propertyInfo.PropertyType.IsEnum)
                                {
                                    // Enum names are case-sensitive here, unlike GetEnumValue.
                                    // Parse errors are not caught and propagate to the caller.
                                    propertyInfo.SetValue(returnObject, Enum.Parse(propertyInfo.PropertyType, objectNode.InnerText), null);
                                }
                                else if (typeof(EnumObject).IsAssignableFrom(propertyInfo.PropertyType))
                                {
                                    propertyInfo.SetValue(returnObject, EnumObject.Parse(propertyInfo.PropertyType, objectNode.InnerText), null);
                                }
                                else if (propertyInfo.PropertyType == typeof(int))
                                {
                                    // Int32.Parse and uint.Parse throw on empty, non-numeric or
                                    // out-of-range text, and nothing here catches it.
                                    propertyInfo.SetValue(returnObject, Int32.Parse(objectNode.InnerText), null);
                                }
                                else if (propertyInfo.PropertyType == typeof(uint))
                                {
                                    propertyInfo.SetValue(returnObject, uint.Parse(objectNode.InnerText), null);
                                }
                                else
                                {
                                    // recursively deserialize it.
                                    propertyInfo.SetValue(returnObject, ProjectFileReader.Deserialize(objectNode, propertyInfo.PropertyType, null), null);
                                }
                            }
                        }
                    }
                }
            }

            return returnObject;
        }

        /// <summary>
        /// Get the Xml node's inner text based on the xPath.
        /// </summary>
        /// <param name="node">Xml node to read from.</param>
        /// <param name="xPath">xPath.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>string.</returns>
        internal static string GetInnerText(XmlNode node, string xPath, string defaultValue = "")
        {
            string s = defaultValue;
            if (node != null)
            {
                // An invalid XPath expression throws XPathException here; callers that need a
                // default wrap this call in try/catch.
                XmlNode childNode = node.SelectSingleNode(xPath);
                if (childNode != null)
                {
                    // InnerText joins the text of all descendants, so an element with child
                    // elements yields their text run together.
                    s = Validator.GetToStringNonNull(childNode.InnerText);
                }
            }

            return s;
        }

        /// <summary>
        /// Gets boolean value from the Xml node based on the xPath.
        /// </summary>
        /// <param name="node">Xml node to read from.</param>
        /// <param name="xPath">xPath.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>boolean value.</returns>
        internal static bool GetBoolean(XmlNode node, string xPath, bool defaultValue)
        {
            bool b = defaultValue;
            if (node != null)
            {
                try
                {
                    // bool.Parse accepts only "true" or "false" in any case, with surrounding
                    // whitespace. Text such as "1" or "yes" throws and gives defaultValue.
                    if (!string.IsNullOrWhiteSpace(ProjectFileReader.GetInnerText(node, xPath, string.Empty)))
                    {
                        b = bool.Parse(ProjectFileReader.GetInnerText(node, xPath, string.Empty));
                    }
                    else
                    {
                        b = defaultValue;
                    }
                }
                catch
                {
                    b = defaultValue;
                }
            }

            return b;
        }

        /// <summary>
        /// Get the enum value from the Xml node based on xPath.
        /// </summary>
        /// <param name="node">Xml node to read from.</param>
        /// <param name="xPath">xPath.</param>
        /// <param name="type">Enum type.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>Enum of the object.</returns>
        internal static object GetEnumValue(XmlNode node, string xPath, Type type, object defaultValue)
        {
            object obj = defaultValue;

            if (node != null)
            {
                try
                {
                    if (!string.IsNullOrWhiteSpace(ProjectFileReader.GetInnerText(node, xPath, string.Empty)))
                    {
                        // Names match case-insensitively. Enum.Parse also accepts numeric text, so
                        // "42" yields the value 42 even if no member has it, and comma-separated
                        // names are combined.
                        obj = Enum.Parse(type, ProjectFileReader.GetInnerText(node, xPath, string.Empty), true);
                    }
                    else
                    {
                        obj = defaultValue;
                    }
                }
                catch
                {
                    obj = defaultValue;
                }
            }

            return obj;
        }

        /// <summary>
        /// Gets XmlNode from the node based on the xPath.
        /// </summary>
        /// <param name="node">Xml node to read from.</param>
        /// <param name="xPath">xPath.</param>
        /// <returns>XmlNode.</returns>
        internal static XmlNode GetNode(XmlNode node, string xPath)
        {
            if (node != null)
            {
                return node.SelectSingleNode(xPath);
            }

            return null;
        }

        /// <summary>
        /// Gets XmlNodeList from the node based on the xPath.
        /// </summary>
        /// <param name="node">Xml node to read from.</param>
        /// <param name="xPath">xPath.</param>
        /// <returns>XmlNodeList.</returns>
        internal static XmlNodeList GetNodeList(XmlNode node, string xPath)
        {
            if (node != null)
            {
                return node.SelectNodes(xPath);
            }

            return null;
        }

        /// <summary>
        /// Gets the string dictionaries from the Xml node based on the given xpath.
        /// </summary>
        /// <param name="node">Xml node to read from.</param>
        /// <param name="xPath">xPath.</param>
        /// <param name="keyAttribute">Key attribute.</param>
        /// <param name="valueAttribute">Value attribute.</param>
        /// <returns>List of string dictionaries.</returns>
        internal static IDictionary<string, string> GetStringDictionary(XmlNode node, string xPath, string keyAttribute, string valueAttribute)
        {
            IDictionary<string, string> returnValues = new Dictionary<string, string>();

            if (node != null)
            {
                // node is non-null here, so GetNodeList does not return null for this loop.
                XmlNodeList nodelist = ProjectFileReader.GetNodeList(node, xPath);

                foreach (XmlNode subNode in nodelist)
                {
                    if (subNode != null)
                    {
                        try
                        {
                            // A missing attribute, or a node without attributes, throws here and
                            // is skipped by the empty catch.
                            string key = subNode.Attributes[keyAttribute].Value;
                            string value = subNode.Attributes[valueAttribute].Value;
                            if (key != null && value != null)
                            {
                                // Add throws on a duplicate key, which is also swallowed, so the
                                // first occurrence wins.
                                returnValues.Add(key, value);
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }

            return returnValues;
        }

        /// <summary>
        /// Gets object list from the Xml node based on the xPath.
        /// </summary>
        /// <param name="node">Xml node to read from.</param>
        /// <param name="xPath">xPath.</param>
        /// <param name="itemType">Item type.</param>
        /// <param name="callback">Callback for unknown types.</param>
        /// <returns>Object list.</returns>
        internal static IList GetObjectList(XmlNode node, string xPath, Type itemType, ReadUnknownTypeFromXmlNodeCallBack callback = null)
        {
            IList returnValues = new List<object>();

            if (node != null)
            {
                XmlNodeList nodelist = ProjectFileReader.GetNodeList(node, xPath);

                foreach (XmlNode subNode in nodelist)
                {
                    if (subNode != null)
                    {
                        object obj = null;

                        try
                        {
                            // Without a callback nothing is created, so the result is always
                            // empty.
                            if (callback != null)
                            {
                                obj = callback(subNode);
                            }
                        }
                        catch
                        {
                            // An exception from the callback drops that node silently.
                            obj = null;
                        }

                        // The runtime type must equal itemType exactly; instances of derived types
                        // are dropped.
                        if (obj != null && obj.GetType() == itemType)
                        {
                            returnValues.Add(obj);
                        }
                    }
                }
            }

            return returnValues;
        }

        /// <summary>
        /// Gets the xml serialization property name.
        /// </summary>
        /// <param name="propertyInfo">Property information.</param>
        /// <returns>Xml serialization property name.</returns>
        internal static string GetPropertyNameForXmlSerialization(PropertyInfo propertyInfo)
        {
            if (propertyInfo != null)
            {
                // Every branch returns propertyInfo.Name, so an XmlElement attribute's ElementName
                // does not change the name.
                object[] attributes = propertyInfo.GetCustomAttributes(typeof(System.Xml.Serialization.XmlElementAttribute), true);
                if (attributes != null)
                {
                    if (attributes.Length != 0)
                    {
                        if (attributes[0] as System.Xml.Serialization.XmlIgnoreAttribute != null)
                        {
                            return propertyInfo.Name;
                        }
                        else
                        {
                            return propertyInfo.Name;
                        }
                    }
                    else
                    {
                        return propertyInfo.Name;
                    }
                }

                return propertyInfo.Name;
            }

            // A null property gives an empty name.
            return "";
        }
    }
}

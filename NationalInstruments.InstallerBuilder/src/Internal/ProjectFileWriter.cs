namespace NationalInstruments.InstallerBuilder.Internal
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Reflection;
    using System.Xml;
    using System.Xml.Serialization;

    /// <summary>
    /// Class to help writing product file.
    /// </summary>
    internal class ProjectFileWriter
    {
        private XmlWriter _writer;
        private readonly object WriteLockObject = new object();

        /// <summary>
        /// Initializes a new instance of the ProjectFileWriter class.
        /// </summary>
        /// <param name="stream">File stream.</param>
        internal ProjectFileWriter(FileStream stream)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            // Indent affects layout only. XmlWriterSettings leaves CloseOutput false, so disposing
            // the writer does not close the stream.
            _writer = XmlWriter.Create(stream, settings);
        }

        /// <summary>
        /// Gets xml writer instance.
        /// </summary>
        internal XmlWriter Writer
        {
            get
            {
                return this._writer;
            }
        }

        /// <summary>
        /// Write product flavour details to the Xml file.
        /// </summary>
        /// <param name="writer">XmlWriter object.</param>
        /// <param name="nodeName">Parent node name.</param>
        /// <param name="productFlavor">Product flavour.</param>
        internal static void WriteProductFlavorDetailsToXml(XmlWriter writer, string nodeName, IProductFlavor productFlavor)
        {
            if (writer != null)
            {
                WriteStartElement(writer, nodeName);
                // The element order here fixes the layout of the written block. productFlavor and
                // its Product are dereferenced without checks, so both must be non-null.
                writer.WriteElementString("Id", productFlavor.Product.Id);
                writer.WriteElementString("UpgradeCode", productFlavor.Product.UpgradeCode.ToString());
                writer.WriteElementString("Name", productFlavor.Product.Name);
                writer.WriteElementString("Version", productFlavor.Product.Version.ToString());
                writer.WriteElementString("Description", productFlavor.Product.Description);
                // Location is written through ILocation's public properties, not those of its
                // runtime type, so members found only on the implementing class are not written.
                ProjectFileWriter.WriteObjectToXML(writer, "InstallerInformation", typeof(ILocation), productFlavor.Product.Location, null);
                writer.WriteElementString("FlavorId", productFlavor.Id);
                writer.WriteElementString("FlavorDisplayName", productFlavor.DisplayName);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Write dictionary to Xml file.
        /// </summary>
        /// <param name="writer">XmlWriter object.</param>
        /// <param name="parentElement">Parent node.</param>
        /// <param name="itemElement">Element node.</param>
        /// <param name="keyAttributeName">Key atttribute name.</param>
        /// <param name="valueAttributeName">Value attribute name.</param>
        /// <param name="dictionary">Dictionary object.</param>
        internal static void WriteDictionaryToXml(XmlWriter writer, string parentElement, string itemElement, string keyAttributeName, string valueAttributeName, IDictionary<string, string> dictionary)
        {
            if (writer == null)
            {
                return;
            }

            // A null dictionary writes nothing, not even the parent element; an empty one writes
            // an empty parent.
            if (dictionary == null)
            {
                return;
            }

            writer.WriteStartElement(parentElement);
            foreach (string key in dictionary.Keys)
            {
                if (key != null)
                {
                    string value = null;

                    if (dictionary.TryGetValue(key, out value))
                    {
                        // Entries with a null value are dropped, so they are not present when the
                        // file is read back.
                        if (value != null)
                        {
                            writer.WriteStartElement(itemElement);
                            // These attribute names must match the keyAttribute and valueAttribute
                            // later passed to ProjectFileReader.GetStringDictionary for a round
                            // trip.
                            writer.WriteAttributeString(keyAttributeName, key.ToString());
                            writer.WriteAttributeString(valueAttributeName, value.ToString());
                            writer.WriteEndElement();
                        }
                    }
                }
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Write list to Xml file.
        /// </summary>
        /// <param name="writer">XmlWriter object.</param>
        /// <param name="listParentNode">Parent node.</param>
        /// <param name="list">List to write.</param>
        internal static void WriteListToXml(XmlWriter writer, string listParentNode, IEnumerable list)
        {
            if (writer == null)
            {
                return;
            }

            if (list == null)
            {
                return;
            }

            writer.WriteStartElement(listParentNode);
            foreach (object o in list)
            {
                // ISerializableObject items write their own element. Other items are wrapped in an
                // element named after their runtime type's simple name, so an InstallerLocation
                // item becomes <InstallerLocation>.
                if (o is ISerializableObject)
                {
                    ISerializableObject serializableObject = o as ISerializableObject;
                    if (serializableObject != null)
                    {
                        serializableObject.WriteObjectToXml(writer);
                    }
                }
                else
                {
                    WriteObjectToXML(writer, o.GetType().Name, o.GetType(), o);
                }
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Write object to Xml file.
        /// </summary>
        /// <param name="writer">XmlWriter object.</param>
        /// <param name="nodeName">Parent node.</param>
        /// <param name="type">The object type.</param>
        /// <param name="obj">Object to serialize.</param>
        /// <param name="unknownSerializableObjects">List of unknown serializable objects with callbacks.</param>
        internal static void WriteObjectToXML(XmlWriter writer, string nodeName, Type type, object obj, Dictionary<object, WriteXmlForUnknownTypeCallBack> unknownSerializableObjects = null)
        {
            if (writer == null)
            {
                return;
            }

            // A null nodeName writes nothing at all; otherwise the writer is flushed after each
            // completed element.
            if (nodeName != null)
            {
                writer.WriteStartElement(nodeName);
                WriteObjectPropertiesToXML(writer, type, obj, unknownSerializableObjects);
                writer.WriteEndElement();
                writer.Flush();
            }
        }

        /// <summary>
        /// Write the object properties to the Xml file.
        /// </summary>
        /// <param name="writer">XmlWriter object.</param>
        /// <param name="type">Object type.</param>
        /// <param name="obj">Object to write.</param>
        /// <param name="unknownSerializableObjects">List of unknown serializable objects with callbacks.</param>
        internal static void WriteObjectPropertiesToXML(XmlWriter writer, Type type, object obj, Dictionary<object, WriteXmlForUnknownTypeCallBack> unknownSerializableObjects = null)
        {
            if (writer == null)
            {
                return;
            }

            if (type == null)
            {
                return;
            }

            if (obj == null)
            {
                return;
            }

            // An empty string or an IList with no items writes no child elements, leaving an empty
            // wrapper.
            if (IsNullOrEmptyObject(obj))
            {
                writer.Flush();
                return;
            }

            // Properties come from type, not from obj's runtime type. Reflection does not
            // guarantee their order, so the element order is not fixed.
            PropertyInfo[] properties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
            if (properties.Length == 0)
            {
                return;
            }

            List<object> unknownProperties = new List<object>();
            // Callbacks are keyed by property value instance, not by property name; List.Contains
            // compares with the value's Equals.
            if ((unknownSerializableObjects != null) && (unknownSerializableObjects.Count > 0))
            {
                foreach (Object key in unknownSerializableObjects.Keys)
                {
                    unknownProperties.Add(key);
                }
            }

            foreach (PropertyInfo property in properties)
            {
                if (property == null)
                {
                    continue;
                }

                // XmlIgnore is checked before GetValue, so an ignored property's getter is never
                // called.
                if (PropertyHasIgnoreAttribute(property))
                {
                    continue;
                }

                object value = property.GetValue(obj, null);
                if (PropertyHasObjectDefaultIgnoreAttribute(property, value))
                {
                    continue;
                }

                if (value == null)
                {
                    continue;
                }

                // A value with an entry is never written by the default path, even when its
                // callback is null; the callback writes whatever elements it needs for it.
                if (IsUnknownPropertySerializationCustomized(value, unknownProperties))
                {
                    if (unknownProperties.Contains(value))
                    {
                        WriteXmlForUnknownTypeCallBack callBack = null;
                        if (unknownSerializableObjects.TryGetValue(value, out callBack))
                        {
                            if (callBack != null)
                            {
                                callBack(writer, obj, value);
                            }
                        }
                    }

                    continue;
                }

                // Type.IsPublic is false for nested types, so properties typed as nested classes
                // are skipped along with non-public types.
                if (property.PropertyType.IsPublic)
                {
                    if (CanAutoSerializeTypes(value))
                    {
                        WriteStartElement(writer, property.Name);
                        ISerializableObject serializableObject = value as ISerializableObject;
                        if (serializableObject != null)
                        {
                            serializableObject.WriteObjectToXml(writer);
                        }
                        else
                        {
                            // The callback dictionary is not passed down, so callbacks apply only
                            // to the top-level object's own properties.
                            WriteObjectPropertiesToXML(writer, property.PropertyType, value);
                        }

                        WriteEndElement(writer);
                    }
                    else
                    {
                        // Primitives, strings, Version, dictionaries, enums and structs such as
                        // Guid are written as their text.
                        WriteElementString(writer, property.Name, Validator.GetToStringNonNull(value));
                    }
                }
            }

            writer.Flush();
        }

        /// <summary>
        /// Writes element string to the Xml file.
        /// </summary>
        /// <param name="writer">Xml writer object.</param>
        /// <param name="nodeName">Node name.</param>
        /// <param name="value">Value string.</param>
        internal static void WriteElementString(XmlWriter writer, string nodeName, string value)
        {
            // An empty nodeName silently writes nothing.
            if (writer != null && !string.IsNullOrEmpty(nodeName))
            {
                writer.WriteElementString(nodeName, value);
            }
        }

        /// <summary>
        /// Writes start element to Xml file.
        /// </summary>
        /// <param name="writer">Xml writer object.</param>
        /// <param name="nodeName">Node name.</param>
        internal static void WriteStartElement(XmlWriter writer, string nodeName)
        {
            if (writer != null && !string.IsNullOrEmpty(nodeName))
            {
                writer.WriteStartElement(nodeName);
            }
        }

        /// <summary>
        /// Writes end element to Xml file.
        /// </summary>
        /// <param name="writer">Xml writer object.</param>
        internal static void WriteEndElement(XmlWriter writer)
        {
            // This always closes the innermost open element, so it must only pair with a
            // WriteStartElement that actually wrote, meaning one given a non-empty name.
            if (writer != null)
            {
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Gets a value indicating whether the object is null area empty.
        /// </summary>
        /// <param name="obj">Given object.</param>
        /// <returns>True if obj is null or an empty object, false otherwise.</returns>
        private static bool IsNullOrEmptyObject(object obj)
        {
            // Only strings and IList are checked for emptiness; other empty collections still
            // count as non-empty.
            if (obj == null || (obj is string && string.IsNullOrEmpty(obj.ToString())) ||
                (obj is IList && ((IList)obj).Count == 0))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets a value indicating whether the given property has ignore attribute.
        /// </summary>
        /// <param name="p">Property info object.</param>
        /// <returns>True if the property has ignore attribute.</returns>
        private static bool PropertyHasIgnoreAttribute(PropertyInfo p)
        {
            if (p != null)
            {
                object[] attributes = p.GetCustomAttributes(typeof(XmlIgnoreAttribute), true);
                foreach (object attr in attributes)
                {
                    if (attr as XmlIgnoreAttribute != null)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Gets a value indicating whether the given PropertyInfo has the default attribute and the report value
        /// is the same as the attributes.
        /// </summary>
        /// <param name="p">Given PropertyInfo.</param>
        /// <param name="value">The actual value.</param>
        /// <returns>True if the property has DefaultObjectAttribute.</returns>
        private static bool PropertyHasObjectDefaultIgnoreAttribute(PropertyInfo p, object value)
        {
            if (p != null)
            {
                try
                {
                    foreach (DefaultObjectAttribute da in p.GetCustomAttributes(typeof(DefaultObjectAttribute), true))
                    {
                        // The default comes from a static property named PropertyName on da.Type.
                        // An instance property makes GetValue throw, which is caught and counts as
                        // no match.
                        PropertyInfo property = da.Type.GetProperty(da.PropertyName);
                        if (property != null)
                        {
                            // Both sides are typed object, so == compares references; a boxed
                            // value-type default never matches.
                            if (property.GetValue(null, null) == value)
                            {
                                return true;
                            }
                        }
                    }
                }
                catch
                {
                    // hide the exception, since we already validated the defautl object.
                }
            }

            return false;
        }

        /// <summary>
        /// Is unknown property serialization customized using callback.
        /// </summary>
        /// <param name="property">Property to check.</param>
        /// <param name="unknownProperties">Unknown serializable properties.</param>
        /// <returns>True if the property has a callback otherwise false.</returns>
        private static bool IsUnknownPropertySerializationCustomized(object property, List<object> unknownProperties)
        {
            if (unknownProperties.Contains(property))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Are we allowed to auto serialize the given type in mdf.
        /// </summary>
        /// <param name="value">Object that need to be checked.</param>
        /// <returns>True if we are allowed to serialize.</returns>
        private static bool CanAutoSerializeTypes(object value)
        {
            bool canAutoSerialize = false;
            if (value != null)
            {
                Type type = value.GetType();
                // Version and string are classes but are written as text through ToString.
                if (type.IsPrimitive || type == typeof(string) || type == typeof(Version))
                {
                    canAutoSerialize = false;
                }
                else if (value is IDictionary)
                {
                    canAutoSerialize = false;
                }
                else if (type.IsClass)
                {
                    // Any other class, including lists, is written as a nested element. Structs
                    // and enums fall through as false.
                    canAutoSerialize = true;
                }
            }

            return canAutoSerialize;
        }
    }
}

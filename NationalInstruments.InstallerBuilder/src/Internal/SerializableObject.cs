using System.Xml;


namespace NationalInstruments.InstallerBuilder.Internal
{
    /// <summary>
    /// An object that is serializable
    /// </summary>
    public abstract class SerializableObject : PropertyChangeNotifier, ISerializableObject
    {
        /// <summary>
        /// Keeps track of all the changes made by user
        /// </summary>
        SerializationValidator _serializationValidator = new SerializationValidator();

        /// <summary>
        /// This refers to the possible name of the node that would be deserialized using this instance as target
        /// </summary>
        internal virtual string XmlNodeName
        {
            // This is the runtime type's name, so a subclass gets its own name unless it
            // overrides.
            get
            {
                return this.GetType().Name;
            }
        }

        /// <summary>
        /// Gets the difference between it and the default serializable object instance
        /// </summary>
        internal SerializationValidator SerializationValidator
        {
            get
            {
                return this._serializationValidator;
            }
        }

        /// <summary>
        /// Interface Implementation
        /// </summary>
        /// <param name="node"></param>
        internal void LoadObjectFromXml(XmlNode node)
        {
            // Unlike the interface method, this one passes a null node on to OnLoadObjectFromXml.
            OnLoadObjectFromXml(node);
        }

        protected virtual void OnLoadObjectFromXml(XmlNode node)
        {
            ProjectFileReader.Deserialize(node, GetType(), this);
        }

        internal void WriteObjectToXml(XmlWriter writer)
        {
            OnWriteObjectToXml(writer);
        }

        protected virtual void OnWriteObjectToXml(XmlWriter writer)
        {
            // The element name comes from XmlNodeName, so overriding that property changes the
            // name of the written node.
            ProjectFileWriter.WriteObjectToXML(writer, this.XmlNodeName, this.GetType(), this, null);
        }

        /// <summary>
        /// A null node is ignored here, so loading through the interface does nothing instead of
        /// failing.
        /// </summary>
        void ISerializableObject.LoadObjectFromXml(System.Xml.XmlNode node)
        {
            if (node != null)
            {
                OnLoadObjectFromXml(node);
            }
        }

        void ISerializableObject.WriteObjectToXml(System.Xml.XmlWriter writer)
        {
            // A null writer is ignored, so nothing is written through the interface.
            if (writer != null)
            {
                OnWriteObjectToXml(writer);
            }
        }
    }
}

using System;

namespace NationalInstruments.InstallerBuilder.Internal
{   
    /// <summary>
    /// This attribute mainly is used to specify that this property refers to some method that would get and return the object that need to be used as default for evaluating whether a property should be serialized or not.
    /// </summary>
    internal class DefaultObjectAttribute: System.Attribute
    {
        Type  _type;
        string _propertyName;


        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultObjectAttribute"/> class.
        /// </summary>
        /// <param name="type">The type that contains the property.</param>
        /// <param name="propertyName">name of the property.</param>
        internal DefaultObjectAttribute(Type type, string propertyName)
        {
            // Only the type and the property name are stored. Looking up and reading that property
            // is left to whoever reads the attribute.
            _type = type;
            _propertyName = propertyName;
           
        }

        /// <summary>
        /// Gets the type that contains the property which is to be used as the default object.
        /// </summary>
        /// <value></value>
        internal Type  Type
        {
            get
            {
                return _type;
            }
        }

        /// <summary>
        /// Gets the name of the property that should be used as default object.
        /// The default object thus retrieved is used to test whether a corresponding property should be serialized or not.
        /// </summary>
        /// <value></value>
        public string PropertyName
        {
            get
            {
                return _propertyName;
            }
        }
    }
}

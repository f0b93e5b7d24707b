namespace NationalInstruments.InstallerBuilder
{
    using System.Xml;

    using NationalInstruments.InstallerBuilder.Internal;

    /// <summary>
    /// This class specifies how a program or command-line statement should be executed when the system
    /// image runs on the target.
    /// </summary>
    public class RunTargetMachineApplication : SerializableObject
    {
        /// <summary>
        /// These names also serve as the XML element names read in OnLoadObjectFromXml.
        /// </summary>
        private const string PathProperty = "Path";
        private const string ExecutionAttributesProperty = "ExecutionAttributes";

        private const string XmlNodeNamePath = PathProperty;
        private const string XmlNodeNameExecutionAttributes = ExecutionAttributesProperty;

        /// <summary>
        /// Stays null after the parameterless constructor until Path is set or loaded.
        /// </summary>
        private string _path;
        /// <summary>
        /// Always has an instance, so loading can fill it in place. Its command line starts empty,
        /// which ValidateExecutionAttributes would reject.
        /// </summary>
        internal ProgramExecutionAttributes _executionAttributes = new ProgramExecutionAttributes();
        
        /// <summary>
        /// Initializes a new instance of the RunTargetMachineApplication class.
        /// </summary>
        internal RunTargetMachineApplication()
        {
        }

        /// <summary>
        /// Initializes a new instance of the RunTargetMachineApplication class.
        /// </summary>
        /// <param name="path">Specifies the full path of the file, including the file name, to execute.</param>
        internal RunTargetMachineApplication(string path)
        {
            // Null is checked first, so the empty and path checks always receive a string.
            Validator.ThrowIfNullArgument(path, "path");
            Validator.ThrowIfEmptyString(path, "path");
            Validator.ThrowIfInvalidDirectoryPath(path, "path");

            _path = path;
        }

        /// <summary>
        /// Initializes a new instance of the RunTargetMachineApplication class.
        /// </summary>
        /// <param name="path">Specifies the full path of the file, including the file name, to execute.</param>
        /// <param name="executionAttributes">Specifies the execution attributes for how to execute the application.</param>
        public RunTargetMachineApplication(string path, ProgramExecutionAttributes executionAttributes) : this(path)
        {
            // The null check must come before ValidateExecutionAttributes, which reads
            // CommandLineArguments from this object.
            Validator.ThrowIfNullArgument(executionAttributes, "executionAttributes");
            // The reported parameter name points at the nested property whose empty or null value
            // caused the failure.
            ValidateExecutionAttributes(executionAttributes, "executionAttributes.CommandLineArguments");

            _executionAttributes = executionAttributes;
        }

        /// <summary>
        /// Gets or sets the full path of the file, including
        /// the file name, to execute.
        /// </summary>
        public string Path
        {
            get
            {
                return _path;
            }
            set
            {
                Validator.ThrowIfNullArgument(value,"value");
                Validator.ThrowIfEmptyString(value,"value");
                Validator.ThrowIfInvalidDirectoryPath(value,"value");

                if (_path != value)
                {
                    _path = value;
                    OnPropertyChanged(PathProperty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the execution attributes for how to execute the application.
        /// </summary>
        public ProgramExecutionAttributes ExecutionAttributes
        {
            get
            {
                return _executionAttributes;
            }
            set
            {
                ValidateExecutionAttributes(value,"value");

                // The comparison is by reference, and replacing the attributes object raises no
                // OnPropertyChanged.
                if (_executionAttributes != value)
                {
                    _executionAttributes = value;
                }
            }
        }

        /// <summary>
        /// Perform any additional object loading not handled by LoadObjectFromXml.
        /// </summary>
        /// <param name="node">Root node of the object in the project XML.</param>
        protected override void OnLoadObjectFromXml(XmlNode node)
        {
            if (node != null)
            {
                // The fallback is an empty string, which the Path setter rejects, so a missing or
                // empty Path element makes the load throw.
                Path = ProjectFileReader.GetPropertyString(node, XmlNodeNamePath,"");

                // The attributes element is optional. When it is absent, the existing attributes
                // object is kept unchanged.
                XmlNode attributesNode = node.SelectSingleNode(XmlNodeNameExecutionAttributes);
                if (attributesNode != null)
                {
                    // Loads into the existing object rather than through the ExecutionAttributes
                    // setter, so ValidateExecutionAttributes is not applied and an empty command
                    // line is accepted here.
                    ExecutionAttributes.LoadObjectFromXml(attributesNode);
                }
            }
        }

        /// <summary>
        /// Only the command line is checked; Mode and ExecutionTiming are already validated by
        /// their own setters.
        /// </summary>
        private void ValidateExecutionAttributes(ProgramExecutionAttributes executionAttributes, string parameterName)
        {
            Validator.ThrowIfNullArgument(executionAttributes.CommandLineArguments,parameterName);
            Validator.ThrowIfEmptyString(executionAttributes.CommandLineArguments, parameterName);
        }
    }
}

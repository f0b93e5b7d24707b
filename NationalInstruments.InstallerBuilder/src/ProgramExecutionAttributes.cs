namespace NationalInstruments.InstallerBuilder
{
    using System;
    using System.Xml;

    using NationalInstruments.InstallerBuilder.Internal;

    /// <summary>
    /// This class specifies how a program or command-line
    /// statement should be executed when the system image runs on the target.
    /// </summary>
    public class ProgramExecutionAttributes : SerializableObject
    {
        /// <summary>
        /// Each XML element name is the property name itself, so renaming a property constant also
        /// changes the element read from project files.
        /// </summary>
        private const string XmlNodeNameCommandLineArgs = CommandLineArgumentsProperty;
        private const string XmlNodeNameCondition = ConditionProperty;
        private const string XmlNodeNameMode = ModeProperty;
        private const string XmlNodeNameExecutionTiming = ExecutionTimingProperty;
        private const string XmlNodeNameIsEnabled = IsEnabledProperty;

        /// <summary>
        /// Defaults to false, the same fallback OnLoadObjectFromXml uses when the IsEnabled element
        /// is missing.
        /// </summary>
        private bool _isEnabled;

        /// <summary>
        /// These initial values match the fallbacks passed to ProjectFileReader in
        /// OnLoadObjectFromXml; keep the two in step.
        /// </summary>
        private string _commandLineArguments = "";
        private string _condition = "";
        private ExecutionMode _mode = ExecutionMode.Silent;
        private ExecutionTiming _timing = ExecutionTiming.LateDuringInstall;

        internal const string CommandLineArgumentsProperty = "CommandLineArguments";
        internal const string ConditionProperty = "Condition";
        internal const string ModeProperty = "Mode";
        internal const string ExecutionTimingProperty = "ExecutionTiming";
        internal const string IsEnabledProperty = "IsEnabled";

        /// <summary>
        /// Initializes a new instance of the ProgramExecutionAttributes class.
        /// </summary>
        public ProgramExecutionAttributes()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ProgramExecutionAttributes class.
        /// </summary>
        /// <param name="executionMode">Specifies if the installation shell hides its user interface during installation and/or removal.</param>
        /// <param name="executionTiming">Specifies the time at which the installation shell executes programs or
        /// command-line statements.</param>
        /// <param name="commandLineArguments">Specifies the command-line statement to execute.</param>
        /// <param name="condition">
        /// <para>Specifies the run-time condition under which the installation shell can execute programs or command
        /// line statements or copy a file.</para>
        /// <para>The default is <see cref="System.String.Empty"/>, which always copies the item.</para>
        /// <para>You can specify any valid condition that can be evaluated at the time of execution on the target.
        /// Write the condition as a Boolean expression, formatted as "[installer property name] OPERATOR [value], where:</para>
        /// <list type="bullet">
        /// <item>Installer property name represents a predefined installer property or a custom installer property.</item>
        /// <item>Operator can be one or more of the following: ==, <![CDATA[ > ]]>, <![CDATA[ < ]]>, <![CDATA[ >= ]]>, <![CDATA[ <= ]]>.</item>
        /// <item>Value is any constant or property that resolves to a constant value. If the value is a constant
        /// instead of a property, use single quotation marks.</item>
        /// </list>
        /// </param>
        public ProgramExecutionAttributes(ExecutionMode executionMode, ExecutionTiming executionTiming, string commandLineArguments = "", string condition = "")
        {
            // All arguments are checked before any field is assigned, so the constructor either
            // applies every value or throws.
            Validator.ThrowIfInvalidEnum(executionMode, typeof(ExecutionMode), "executionMode");
            Validator.ThrowIfInvalidEnum(executionTiming, typeof(ExecutionTiming), "executionTiming");
            // Only null is rejected here; an empty argument string or empty condition is allowed.
            Validator.ThrowIfNullArgument(commandLineArguments,"commandLineArguments");
            Validator.ThrowIfNullArgument(condition,"condition");

            _mode = executionMode;
            _timing = executionTiming;
            _commandLineArguments = commandLineArguments;
            _condition = condition;
        }

        /// <summary>
        /// Gets or sets whether this command-line tool should be used in the final image.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                // Change notification is raised only when the value actually differs, so assigning
                // the current value is silent.
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    OnPropertyChanged(IsEnabledProperty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the command-line statement to execute.
        /// </summary>
        public string CommandLineArguments
        {
            get
            {
                return _commandLineArguments;
            }
            set
            {
                // Null is rejected but an empty string is accepted, meaning no arguments.
                Validator.ThrowIfNullArgument(value,"value");
                if (_commandLineArguments != value)
                {
                    _commandLineArguments = value;
                    OnPropertyChanged(CommandLineArgumentsProperty);
                }
            }
        }

        /// <summary>
        /// <para>Gets or sets the run-time condition under which the installation shell can execute programs or
        /// command-line statements or move a file.</para>
        /// <para>You can specify any valid condition that can be evaluated
        /// at the time of execution on the target. Write the condition as a Boolean expression, formatted as
        /// "[installer property name] OPERATOR [value], where:</para>
        /// <list type="bullet">
        /// <item>Installer property name represents a predefined installer property or a custom installer property.</item>
        /// <item>Operator can be one or more of the following: ==, <![CDATA[ > ]]>, <![CDATA[ < ]]>, <![CDATA[ >= ]]>, <![CDATA[ <= ]]>.</item>
        /// <item>Value is any constant or property that resolves to a constant value. If the value is a constant
        /// instead of a property, use single quotation marks.</item>
        /// </list>
        /// </summary>
        public string Condition
        {
            get
            {
                return _condition;
            }
            set
            {
                // An empty condition is allowed and is the default.
                Validator.ThrowIfNullArgument(value,"value");
                if (_condition != value)
                {
                    _condition = value;
                    OnPropertyChanged(ConditionProperty);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the installation shell hides its user interface during installation and/or removal when
        /// executing programs.
        /// </summary>
        public ExecutionMode Mode
        {
            get
            {
                return _mode;
            }
            set
            {
                // Rejects values outside the defined members, such as an arbitrary integer cast to
                // ExecutionMode.
                Validator.ThrowIfInvalidEnum(value, typeof(ExecutionMode), "value");

                if (_mode != value)
                {
                    _mode = value;
                    OnPropertyChanged(ModeProperty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the time when the installation shell executes programs or command line statements.
        /// </summary>
        public ExecutionTiming ExecutionTiming
        {
            get
            {
                return _timing;
            }
            set
            {
                Validator.ThrowIfInvalidEnum(value, typeof(ExecutionTiming), "value");

                if (_timing != value)
                {
                    _timing = value;
                    OnPropertyChanged(ExecutionTimingProperty);
                }
            }
        }

        /// <summary>
        /// Perform any additional object loading not handled by LoadObjectFromXml.
        /// </summary>
        /// <param name="node">Root node of the object in the project XML.</param>
        protected override void OnLoadObjectFromXml(XmlNode node)
        {
            // A null node leaves every property unchanged.
            if (node != null)
            {
                // Loading goes through the public setters, so each value is validated again and
                // raises OnPropertyChanged when it differs from the current one. A missing element
                // falls back to the same default as the field, so it raises nothing on a fresh
                // object.
                CommandLineArguments = ProjectFileReader.GetPropertyString(node, XmlNodeNameCommandLineArgs, "");
                Condition = ProjectFileReader.GetPropertyString(node, XmlNodeNameCondition, "");
                // The setter checks the value returned from the file, so an undefined enum value
                // causes the load to throw.
                Mode = (ExecutionMode)ProjectFileReader.GetEnumValue(node, XmlNodeNameMode, typeof(ExecutionMode), ExecutionMode.Silent);
                ExecutionTiming = (ExecutionTiming)ProjectFileReader.GetEnumValue(node, XmlNodeNameExecutionTiming, typeof(ExecutionTiming), ExecutionTiming.LateDuringInstall);
                IsEnabled = ProjectFileReader.GetBoolean(node, XmlNodeNameIsEnabled, false);
            }
        }
    }
}

/*
 * Parameter assistant providers for the tests. Each concrete class passes a category, one library
 * name, a property name and an expression text to ExpressionProvider. ExpressionProvider exposes
 * that expression as the only property of a custom type descriptor. Every constructed provider
 * adds itself to the static Made list, so tests can count instances and read each Visible flag
 * after the tool window creates them. The nested Expression descriptor is read-only, returns its
 * text as its value, and appends a semicolon only for C#.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using NationalInstruments.MeasurementStudio.Interfaces80;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.Tests
{
    /// <summary>
    /// A parameter assistant provider, as a library that offers one registers it: it gives one
    /// expression, in its category, for projects that reference its library. The providers made
    /// are kept in Made.
    /// </summary>
    public abstract class ExpressionProvider : CustomTypeDescriptor, IMsParameterAssistantProvider
    {
        private readonly PropertyDescriptor _expression;

        protected ExpressionProvider(string category, string library, string name, string expression)
        {
            // Made is static and nothing here clears it, so a test clears it before the IDE
            // starts. Counts such as four after one refresh then include every instance built in
            // that run.
            Made.Add(this);
            Category = category;
            // The list holds exactly the one library name given.
            SupportedAssemblies = new List<string> { library };
            _expression = new Expression(name, expression);
        }

        public static List<ExpressionProvider> Made { get; } = new List<ExpressionProvider>();

        public string Category { get; private set; }

        public bool Visible { get; set; }

        public List<string> SupportedAssemblies { get; private set; }

        public override PropertyDescriptorCollection GetProperties()
        {
            return GetProperties(null);
        }

        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // The attribute filter is ignored; each call returns a new collection holding just the
            // one expression.
            return new PropertyDescriptorCollection(new[] { _expression });
        }

        /// <summary>
        /// An expression: its text in C# and Visual Basic, and its help topic's keyword.
        /// </summary>
        private sealed class Expression : PropertyDescriptor, IMsParamterAssistantProviderPropertyDescriptor
        {
            private readonly string _text;

            public Expression(string name, string text)
                : base(name, null)
            {
                _text = text;
            }

            public string HelpKeyword
            {
                // The help keyword is the property's name, for example Range for GadgetsProvider.
                get { return Name; }
            }

            public string CSharpExpression
            {
                // Gadgets.Range.Auto becomes Gadgets.Range.Auto; for C#, the text the write test
                // expects at the start of Program.cs.
                get { return _text + ";"; }
            }

            public string VisualBasicExpression
            {
                // Visual Basic gets the text unchanged, without a terminator.
                get { return _text; }
            }

            public override Type ComponentType
            {
                get { return typeof(ExpressionProvider); }
            }

            public override bool IsReadOnly
            {
                get { return true; }
            }

            public override Type PropertyType
            {
                get { return typeof(string); }
            }

            public override object GetValue(object component)
            {
                return _text;
            }

            /// <summary>
            /// The value can be neither reset nor set and is never serialized, in line with
            /// IsReadOnly.
            /// </summary>
            public override bool CanResetValue(object component) => false;
            public override void ResetValue(object component) => throw new NotSupportedException();
            public override void SetValue(object component, object value) => throw new NotSupportedException();
            public override bool ShouldSerializeValue(object component) => false;
        }
    }

    public sealed class GadgetsProvider : ExpressionProvider
    {
        public GadgetsProvider()
            : base("Gadgets", "NationalInstruments.Gadgets", "Range", "Gadgets.Range.Auto")
        {
        }
    }

    public sealed class MetersProvider : ExpressionProvider
    {
        public MetersProvider()
            : base("Meters", "NationalInstruments.Meters", "Units", "Meters.Units.Volts")
        {
        }
    }

    public sealed class ProbesProvider : ExpressionProvider
    {
        public ProbesProvider()
            : base("Probes", "NationalInstruments.Probes", "Gain", "Probes.Gain.Ten")
        {
        }
    }
}

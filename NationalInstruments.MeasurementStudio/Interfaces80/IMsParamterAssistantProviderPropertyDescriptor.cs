namespace NationalInstruments.MeasurementStudio.Interfaces80
{
    /// <summary>
    /// A property of a parameter assistant provider: the code it writes in each language and its
    /// help topic.
    /// </summary>
    public interface IMsParamterAssistantProviderPropertyDescriptor
    {
        /// <summary>Gets the F1 keyword of the property's help topic.</summary>
        string HelpKeyword { get; }

        /// <summary>Gets the C# expression the property writes.</summary>
        string CSharpExpression { get; }

        /// <summary>Gets the Visual Basic expression the property writes.</summary>
        string VisualBasicExpression { get; }
    }
}

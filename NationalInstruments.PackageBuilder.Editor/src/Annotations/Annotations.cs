using System;
// ReSharper disable ArrangeThisQualifier
// ReSharper disable UnusedMember.Global   
// ReSharper disable once CheckNamespace        


namespace NationalInstruments.PackageBuilder.Editor.Annotations
{
    /// <summary>
    /// Indicates that the marked method builds string by format pattern and (optional) arguments.
    /// Parameter, which contains format string, should be given in constructor. The format string
    /// should be in <see cref="string.Format(System.IFormatProvider,string,object[])"/>-like form
    /// </summary>
    /// <example><code>
    /// [StringFormatMethod("message")]
    /// public void ShowError(string message, params object[] args) { throw new Exception(string.Format(message, args)); }
    /// </code></example>
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Delegate)]
    public sealed class StringFormatMethodAttribute : Attribute
    {
        /// <param name="formatParameterName">Specifies which parameter of the annotated method should be treated as format-string</param>
        public StringFormatMethodAttribute([NotNull] string formatParameterName)
        {
            // Stores the name as given. Nothing here checks it against the annotated method at
            // runtime.
            FormatParameterName = formatParameterName;
        }

        /// <summary>
        /// The private setter fixes the value after construction. The same holds for the other
        /// attributes in this file.
        /// </summary>
        [NotNull] public string FormatParameterName { get; private set; }
    }

    /// <summary>
    /// For a parameter that is expected to be one of the limited set of values.
    /// Specify fields of which type should be used as values for this parameter.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
    public sealed class ValueProviderAttribute : Attribute
    {
        /// <summary>
        /// Names the type whose fields supply the allowed values. AllowMultiple lets several such
        /// types be listed on one target.
        /// </summary>
        public ValueProviderAttribute([NotNull] string name)
        {
            Name = name;
        }

        [NotNull] public string Name { get; private set; }
    }

    /// <summary>
    /// Indicates that the function argument should be string literal and match one 
    /// of the parameters of the caller function. For example, ReSharper annotates
    /// the parameter of <see cref="System.ArgumentNullException"/>.
    /// </summary>
    /// <example><code>
    /// void Foo(string param) {
    ///   if (param == null)
    ///     throw new ArgumentNullException("par"); // Warning: Cannot resolve symbol
    /// }
    /// </code></example>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class InvokerParameterNameAttribute : Attribute { }

    /// <summary>
    /// Marks a method that raises the property changed notification of its type,
    /// optionally for the property named by <see cref="ParameterName"/>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
    {
        /// <summary>
        /// Without an argument ParameterName stays null, which marks the general property changed
        /// form.
        /// </summary>
        public NotifyPropertyChangedInvocatorAttribute() { }
        public NotifyPropertyChangedInvocatorAttribute([NotNull] string parameterName) { ParameterName = parameterName; }

        [CanBeNull] public string ParameterName { get; private set; }
    }
    
    /// <summary>
    /// Describes dependency between method input and output.
    /// </summary>
    /// <example>
    /// <para>ReSharper provides following syntax for the annotation:
    /// <syntaxItem><c>ContractAnnotation</c> := <c>contract</c> [ <c>;</c> <c>contract</c> ]</syntaxItem>
    /// <syntaxItem><c>contract</c> := [
    ///   <c>input_value_id</c> { <c>,</c> <c>input_value_id</c> } <c>=></c>
    ///     <c>output_value_id</c> | <c>null</c>]
    /// </syntaxItem></para>
    /// <para>List of value IDs includes:
    /// <valueId><c>null</c> - input is <c>null</c> (for value types: nullabled or not)</valueId>
    /// <valueId><c>notnull</c> - input is not <c>null</c> (for value types: true for non-nullable values)</valueId>
    /// <valueId><c>canbenull</c> - for <see cref="NotNullAttribute"/> property</valueId>
    /// </para>
    /// </example>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple=true)]
    public sealed class ContractAnnotationAttribute : Attribute
    {
        /// <summary>
        /// Same as passing forceFullStates as false.
        /// </summary>
        public ContractAnnotationAttribute([NotNull] string contract)
            : this(contract, false)
        {}

        public ContractAnnotationAttribute([NotNull] string contract, bool forceFullStates)
        {
            Contract = contract;
            ForceFullStates = forceFullStates;
        }

        [NotNull] public string Contract { get; private set; }
        public bool ForceFullStates { get; private set; }
    }

    /// <summary>
    /// Indicates whether the marked element should be localized.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class LocalizationRequiredAttribute : Attribute
    {
        /// <summary>
        /// The parameterless form means the element is required to be localized.
        /// </summary>
        public LocalizationRequiredAttribute() : this(true)
        { }

        public LocalizationRequiredAttribute(bool required)
        {
            Required = required;
        }

        public bool Required { get; private set; }
    }

    /// <summary>
    /// Indicates that values of the marked type should not be compared with the equality operators.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface)]
    public sealed class CannotApplyEqualityOperatorAttribute : Attribute
    { }

    /// <summary>
    /// When applied to target attribute, specifies a requirement for any type marked 
    /// with the target attribute to implement or inherit specific type or types.
    /// </summary>
    /// <example><code>
    /// [BaseTypeRequired(typeof(IComponent)] // Specify requirement
    /// public class ComponentAttribute : Attribute { }
    /// 
    /// [Component] // ComponentAttribute requires implementing IComponent interface
    /// public class MyComponent : IComponent { }
    /// </code></example>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    [BaseTypeRequired(typeof(Attribute))]
    public sealed class BaseTypeRequiredAttribute : Attribute
    {
        /// <summary>
        /// The class is itself marked with BaseTypeRequired(typeof(Attribute)), so any type it
        /// marks must derive from Attribute.
        /// </summary>
        public BaseTypeRequiredAttribute([NotNull] Type baseType)
        {
            BaseType = baseType;
        }

        [NotNull] public Type BaseType { get; private set; }
    }

    /// <summary>
    /// Indicates that the marked symbol is used implicitly
    /// (e.g. via reflection, in external library), so this symbol
    /// will not be marked as unused (as well as by other usage inspections).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Constructor)]
    [MeansImplicitUse(ImplicitUseTargetFlags.WithMembers)]
    public sealed partial class PublicAPIAttribute : Attribute
    {
        /// <summary>
        /// Comment stays null with this constructor.
        /// </summary>
        public PublicAPIAttribute()
        { }

        public PublicAPIAttribute([NotNull] string comment)
        {
            Comment = comment;
        }

        [CanBeNull] public string Comment { get; private set; }
    }

    /// <summary>
    /// Indicates that the marked symbol, or the symbols of the given targets, are used implicitly.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class MeansImplicitUseAttribute : Attribute
    {
        public MeansImplicitUseAttribute(ImplicitUseTargetFlags targetFlags)
        {
            TargetFlags = targetFlags;
        }

        public ImplicitUseTargetFlags TargetFlags { get; private set; }
    }

    /// <summary>
    /// Indicates that a method does not make any observable state changes.
    /// </summary>
    /// <example><code>
    /// [Pure] int Multiply(int x, int y) => x * y;
    /// 
    /// void M() {
    ///   Multiply(123, 42); // Warning: Return value of pure method is not used
    /// }
    /// </code></example>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class PureAttribute : Attribute { }

    /// <summary>
    /// Indicates that the return value of the marked method must be used.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MustUseReturnValueAttribute : Attribute
    {
        /// <summary>
        /// Justification stays null with this constructor.
        /// </summary>
        public MustUseReturnValueAttribute() { }

        public MustUseReturnValueAttribute([NotNull] string justification) { Justification = justification; }

        [CanBeNull] public string Justification { get; private set; }
    }

    /// <summary>
    /// Indicates that the delegate or enumerable passed as the marked parameter is fully handled during the method call.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class InstantHandleAttribute : Attribute { }
}

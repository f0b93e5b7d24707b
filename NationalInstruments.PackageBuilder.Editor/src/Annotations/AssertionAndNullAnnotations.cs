using System;

namespace NationalInstruments.PackageBuilder.Editor.Annotations
{
    /// <summary>
    /// Marks a method as an assertion, so analysis treats code after a failed check as unreachable.
    /// Carries no runtime behaviour.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    sealed class AssertionMethodAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks the parameter of an assertion method whose value the assertion checks. ConditionType
    /// says which condition must hold.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    sealed class AssertionConditionAttribute : Attribute
    {
        /// <summary>
        /// The condition is fixed when the attribute is applied and cannot change afterwards.
        /// </summary>
        public AssertionConditionAttribute(AssertionConditionType conditionType)
        {
            // The private setter means the value comes only from the constructor.
            ConditionType = conditionType;
        }

        /// <summary>
        /// Read by analysis tools; the code here never reads it.
        /// </summary>
        public AssertionConditionType ConditionType { get; private set; }
    }

    /// <summary>
    /// Conditions an assertion can check. The numeric values are explicit so renaming or reordering
    /// the members keeps them stable.
    /// </summary>
    public enum AssertionConditionType
    {
        /// <summary>
        /// Asserts that a bool argument is true.
        /// </summary>
        IS_TRUE = 0,

        /// <summary>
        /// Asserts that a bool argument is false.
        /// </summary>
        IS_FALSE = 1,

        /// <summary>
        /// Asserts that the argument is null.
        /// </summary>
        IS_NULL = 2,

        /// <summary>
        /// Asserts that the argument is not null.
        /// </summary>
        IS_NOT_NULL = 3
    }

    /// <summary>
    /// Indicates that the value of marked element could be <c>null</c> sometimes,
    /// so the check for <c>null</c> is necessary before its usage.
    ///
    /// <code>
    /// [CanBeNull] public object Test() { return null; }
    /// public void UseTest() {
    ///   var p = Test();
    ///   var s = p.ToString(); // Warning: Possible 'System.NullReferenceException'
    /// }
    /// </code>
    /// </summary>
    [AttributeUsage(
        AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Delegate | AttributeTargets.Field)]
    sealed class CanBeNullAttribute : Attribute
    {
    }

    /// <summary>
    /// Indicates that the value of marked element is never <c>null</c>.
    ///
    /// <code>
    /// [NotNull] public object Foo() {
    ///   return null; // Warning: Possible 'null' assignment
    /// }
    /// </code>
    /// </summary>
    [AttributeUsage(
        AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Delegate | AttributeTargets.Field)]
    sealed class NotNullAttribute : Attribute
    {
    }

    /// <summary>
    /// Indicates that collection or enumerable value does not contains null elements.
    ///
    /// <code>
    /// [ItemNotNull] public object[] Foo() {
    ///   return new object[] {1, "a", null}; // Warning: Possible 'null' assignment
    /// }
    /// </code>
    /// </summary>
    [AttributeUsage(
        AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field)]
    sealed class ItemNotNullAttribute : Attribute
    {
    }

    /// <summary>
    /// Indicates that collection or enumerable value possibly contains null elements.
    ///
    /// <code>
    /// [ItemCanBeNull] public object[] Foo() {
    ///   return new object[] {1, "a", null};
    /// }
    /// </code>
    /// </summary>
    [AttributeUsage(
        AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field)]
    sealed class ItemCanBeNullAttribute : Attribute
    {
    }

    /// <summary>
    /// Indicates that the marked 'public' method should be used by the user code,
    /// otherwise Resharper will issue "Unused member in the global scope" warning.
    /// </summary>
    sealed partial class PublicAPIAttribute : Attribute
    {
    }
}

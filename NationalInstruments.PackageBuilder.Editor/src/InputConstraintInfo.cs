/*
 * Immutable bundle handed to an input constraint: the value being checked, its data context and
 * property name, and a callback for reporting an error.
 */
using System;

namespace NationalInstruments.PackageBuilder.Editor
{
    public class InputConstraintInfo : IInputConstraintInfo
    {
        public object Value { get; }

        public object DataContext { get; }

        public string PropertyName { get; }

        public Action<string> SetError { get; } 

        public InputConstraintInfo(object value, object dataContext, string property, Action<string> setError)
        {
            Value = value;
            DataContext = dataContext;
            PropertyName = property;
            SetError = setError;
        }
    }
}

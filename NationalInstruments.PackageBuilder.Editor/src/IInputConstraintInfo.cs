using System;

namespace NationalInstruments.PackageBuilder.Editor
{
    /// <summary>
    ///     Class that contains information need to determine input constraints.
    /// </summary>
    public interface IInputConstraintInfo
    {
        /// <summary>
        ///     Source object being evaluated for constraint
        /// </summary>
        object Value { get; }

        /// <summary>
        ///     Bound object that has a constraint. This is the object to callback to set error.
        /// </summary>
        object DataContext { get; }

        /// <summary>
        ///     Getter on the dataContext being evaluated. This is the callback option to set an error.
        /// </summary>
        string PropertyName { get; }

        /// <summary>
        ///     Callback to set the current error to show up in Validation.Error on the bound object.
        /// </summary>
        Action<string> SetError { get; }
    }
}

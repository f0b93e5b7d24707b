/*
 * Static predicates that classify a DriverFunction by its session parameter and its name. Every
 * test other than UsesSession itself requires a session parameter, so a function without one
 * matches none of them. The prefix tests go through NoCaseMatch as case-insensitive regular
 * expressions. The lock, unlock, get-error and clear-error tests compare whole names exactly and
 * with case. The private constructor keeps the class from being instantiated.
 */
using System.Text.RegularExpressions;
using System.Globalization;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard
{
    internal sealed class FunctionInfo
    {
        private FunctionInfo()
        {
        }

        /// <summary>
        /// The pattern is a regular expression anchored only at the start, so "^init" accepts both
        /// "Init" and "initialize_with_options".
        /// </summary>
        static bool NoCaseMatch(string text, string regex)
        {
            ParameterCheck.ValidateNotEmpty(text, "text");
            ParameterCheck.ValidateNotEmpty(regex, "regex");

            return Regex.Match(text, regex, RegexOptions.CultureInvariant | RegexOptions.IgnoreCase).Success;
        }

        public static bool UsesSession(DriverFunction f)
        {
            ParameterCheck.ValidateNotNull(f, "f");
            return f.SessionParameter != null;
        }

        public static bool IsConstructor(DriverFunction f)
        {
            ParameterCheck.ValidateNotNull(f, "f");
            // Unlike IsClose, this requires the session parameter to be Out rather than In.
            return UsesSession(f) && f.SessionParameter.Direction == ParameterDirection.Out && NoCaseMatch(f.Name, "^init");
        }

        public static bool IsClose(DriverFunction f)
        {
            ParameterCheck.ValidateNotNull(f, "f");
            // Requires the session as input and the whole name equal to "close", ignoring case, so
            // "CloseAll" does not match.
            return UsesSession(f) && (f.SessionParameter.Direction == ParameterDirection.In) && string.Compare(f.Name, "close", true, CultureInfo.InvariantCulture) == 0;
        }

        public static bool IsGetAttribute(DriverFunction f)
        {
            ParameterCheck.ValidateNotNull(f, "f");
            // A prefix match, so both "GetAttributeInt32" and "getattr" qualify.
            return UsesSession(f) && NoCaseMatch(f.Name, "^GetAttr");
        }

        public static bool IsSetAttribute(DriverFunction f)
        {
            ParameterCheck.ValidateNotNull(f, "f");
            return UsesSession(f) && NoCaseMatch(f.Name, "^SetAttr");
        }

        public static bool IsCheckAttribute(DriverFunction f)
        {
            ParameterCheck.ValidateNotNull(f, "f");
            return UsesSession(f) && NoCaseMatch(f.Name, "^CheckAttr");
        }

        public static bool IsLock(DriverFunction f)
        {
            ParameterCheck.ValidateNotNull(f, "f");
            return UsesSession(f) && f.Name == "LockSession";
        }

        public static bool IsUnlock(DriverFunction f)
        {
            ParameterCheck.ValidateNotNull(f, "f");
            return UsesSession(f) && f.Name == "UnlockSession";
        }

        public static bool IsClearError(DriverFunction f)
        {
            ParameterCheck.ValidateNotNull(f, "f");
            // Besides the exact name, the function must take exactly one parameter, and that
            // parameter is then the session.
            return UsesSession(f) && f.Parameters.Count == 1 && f.Name == "ClearError";
        }

        public static bool IsErrorMessage(DriverFunction f)
        {
            ParameterCheck.ValidateNotNull(f, "f");
            // Matches either spelling as a case-insensitive prefix, for example "Error_Message" or
            // "ErrorMessageEx".
            return UsesSession(f) && NoCaseMatch(f.Name, "^(error_message|errormessage)");
        }

        public static bool IsGetError(DriverFunction f)
        {
            ParameterCheck.ValidateNotNull(f, "f");
            return UsesSession(f) && f.Name == "GetError";
        }

        public static bool IsGetErrorInfo(DriverFunction f)
        {
            ParameterCheck.ValidateNotNull(f, "f");
            return UsesSession(f) && f.Name == "GetErrorInfo";
        }
    }
}

using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Globalization;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard
{
	/// <summary>
	/// Performs safe renaming of functions and parameters based on naming standards and illegal 
	/// characters.  
	/// Exports come from various frameworks and libraries with varying degrees of human interface guidelines.
	/// </summary>
    internal static class SafeName
    {
		private static readonly CultureInfo culture = new CultureInfo("");

		/// <summary>
		/// Is an internal convenience method which converts a string to lowercase.
		/// </summary>
		/// <param name="name">String to convert,</param>
		/// <returns>Lowercase string.</returns>
		private static string Lower(string name)
		{
			ParameterCheck.ValidateNotNull(name, "name");

			return name.ToLower(culture);
		}
		
		/// <summary>
		/// Is an internal convenience method which converts a <see cref="System.Char"/> to uppercase.
		/// </summary>
		/// <param name="c">Char to convert,</param>
		/// <returns>Uppercase char.</returns>
		private static char Upper(char c)
		{
			ParameterCheck.ValidateChar(c, "c");

			return Char.ToUpper(c, culture);
		}

		/// <summary>
		/// Specifies naming standards and and removed illegal characters using a string as the name 
		/// for the function returned using <see cref="System.Text.RegularExpressions.Regex"/>.
		/// </summary>
		/// <param name="name">String to parse.</param>
		/// <returns>New string which complies with standards and doesn't include illegal 
		/// characters.</returns>
		public static string Function(string name)
		{
			ParameterCheck.ValidateNotNull(name, "name");

			return RemoveIllegalCharacters(name);
		}

		/// <summary>
		/// Specifies naming standards and and removed illegal characters by using a parameter's label 
		/// to devise a name for the created parameter returned using <see 
		/// cref="System.Text.RegularExpressions.Regex"/>. 
		/// </summary>
		/// <param name="name">Parameter's label to parse.</param>
		/// <returns>New name which complies with standards and doesn't include illegal 
		/// characters.</returns>
		public static string Parameter(string name)
		{
			ParameterCheck.ValidateNotNull(name, "name");

			return RemoveIllegalCharacters(name);
		}

		/// <summary>
		/// Specifies naming standards and and removed illegal characters by using the attribute name 
		/// from a function panel "fp" file as the attribute name returned using <see 
		/// cref="System.Text.RegularExpressions.Regex"/>. 
		/// </summary>
		/// <remarks>
		/// Example:
		/// Converts "Kpd_ATTR_CAL_DATE" to "CalDate".
		/// </remarks>
		/// <param name="name">Attribute's name to parse.</param>
		/// <param name="prefix"><see cref="System.String"/> specifying driver prefix.</param>
		/// <returns>New attribute ID which complies with standards and doesn't include illegal 
		/// characters.</returns>
		public static string AttributeId(string name, string prefix)
        {
			ParameterCheck.ValidateNotNull(name, "name");
			ParameterCheck.ValidateNotNull(prefix, "prefix");
			
			return CleanCodeId(name, prefix, "ATTR");
        }

		/// <summary>
		/// Specifies naming standards and and removed illegal characters by using the constant name 
		/// and or attribute from a function panel "fp" file as the constant name returned using 
		/// <see cref="System.Text.RegularExpressions.Regex"/>. 
		/// </summary>
		/// <remarks>
		/// Example:
		/// Converts "Kpd_VAL_CAL_DATE" to "CalDate".
		/// </remarks>
		/// <param name="name">Constant's name to parse.</param>
		/// <param name="prefix"><see cref="System.String"/> specifying driver prefix.</param>
		/// <returns>New constant which complies with standards and doesn't include illegal 
		/// characters.</returns>
		public static string Constant(string name, string prefix)
        {
			ParameterCheck.ValidateNotNull(name, "name");
			ParameterCheck.ValidateNotNull(prefix, "prefix");
			
			return CleanCodeId(name, prefix, "VAL");
        }

		private static string CleanCodeId(string name, params string[] tags)
		{
			ParameterCheck.ValidateNotNull(name, "name");
			ParameterCheck.ValidateNotNull(tags, "tags");

			// trim off attr and val
			string result = Lower(name);
			foreach(string value in tags)
				result = Regex.Replace(result, "^" + Lower(value) + "(_)+", String.Empty);
			return RemoveIllegalCharacters(MergeTokens(result.Split('_'), true));
		}

		private static string MergeTokens(string[] tokens, bool capitalizeFirstToken)
		{
			ParameterCheck.ValidateNotNull(tokens, "tokens");
			ParameterCheck.ValidateBool(capitalizeFirstToken, "capitalizeFirstToken");

			StringBuilder result = new StringBuilder();
			foreach(string s in tokens)
			{
				// With true every token is capitalized; with false the first token is kept as is
				// and the rest are capitalized.
				if(!capitalizeFirstToken)
				{
					// leave first token unchanged
					result.Append(s);
					capitalizeFirstToken = true;
				}
				else
					result.Append(Capitalize(s));
			}

			return result.ToString();
		}

		private static string Capitalize(string token)
		{
			ParameterCheck.ValidateNotNull(token, "token");

			StringBuilder result = new StringBuilder();
            if(token.Length > 0)
                result.Append(Upper(token[0]));
            if(token.Length > 1)
                result.Append(token.Substring(1));
			return result.ToString();
		}

		private static string RemoveIllegalCharacters(string name)
		{
			ParameterCheck.ValidateNotNull(name, "name");

			// if first character is a number, a underscore is added to the beginning of the string
			if(Regex.Match(name, "^([0-9])").Length > 0)
                name = "_" + name;

			// any non-alphanumeric characters that aren't underscores are replaced by underscores
			// special case: characters at the end of floating point numbers must beescaped.
            return Regex.Replace(name, "[^_+\\-a-zA-Z0-9]", "_").Replace("e+", "e_").Replace("e-", "e_n").Replace("+", "_").Replace("-", "_");
        }
    }
}

using System;

namespace NationalInstruments.InstallerBuilder
{
	/// <summary>This describes the attribute settings an file component can have.
	/// The Required/Optional client attribute is not part of the type here in this enumeration
	/// since it is better handled by a boolean in the client class.
	/// </summary>
	[Flags]
	public enum FileAttributeType
	{
		/// <summary> default setting </summary>
		Normal = 0,

		/// <summary> The file is read only </summary>
		ReadOnly = 1,

		/// <summary> The file is hidden in Exploer shell. </summary>
		Hidden = 2,

		/// <summary> The file is part of the Operating System </summary>
		System = 4,

		/// <summary> The file is critical to have either present or to be guaranteed to replace an older version of this file if it exists in the target machine.</summary>
		Vital = 512,

        /// <summary> The file has its default state.</summary>
        Default = Normal

    }
}

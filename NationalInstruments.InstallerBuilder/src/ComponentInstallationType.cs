namespace NationalInstruments.InstallerBuilder
{
	/// <summary> This describes how the files are registered and managed in the MSI system.
	/// These usually go hand in hand with a Component GUID
	/// </summary>
	public enum ComponentInstallationType
	{
		/// <summary>
		/// Normal component (i.e. not a shared dll). (if a file in this component is a shared dll it is not reference-counted
		/// and will not be removed when another component also removes this shared dll even if this component should not be removed.)
		/// Typically set to client attribute for individual components
		/// </summary>        
		LocalOnly = 0,  

		/// <summary> If a component is a shared dll it should have this flag (to remove references when uninstalling) (it should be added to the same component along with a "Shared Dlls" folder.)
		/// Typically set to client attribute for individual components 
		/// </summary>
		SharedDllReferenceCount = 8,

		/// <summary>
		/// In additon to LocalOnly flag; this puts this component in to COMPLUS or ODBC where it must never be removed. (COMPLUS, ODBC) 
		/// Typically set to client attribute for individual components
		/// </summary>
		Permanent = 16,

		/// <summary> Default value = Normal component (i.e. not a shared dll)</summary>
		Default = LocalOnly
	}
}

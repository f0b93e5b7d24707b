namespace NationalInstruments.InstallerBuilder
{
	/// <summary> This determines whether the installer should attempt to install a feature either always unconditionally, or never, or let the product determine this.
	/// NOTE: This has nothing to do with later-step user modified intentions -- it only deals with the recipe described by the recipe editor.
	/// </summary>
	public enum FeatureInstallState
	{
		/// <summary> If the Condition of the Feature is met do not install this feature</summary>
		DoNotInstall = 0,

		/// <summary> If the Condition of the Feature is met, INSTALL this feature</summary>
		Install = 1,

		/// <summary> If the Conditino of the Feature is met defer to the Product Specification to determine if it should be installed.</summary>
		DefinedByProduct = 2,

		/// <summary> Default value - defer to the Product Specification to determine if it should be installed.</summary>
		Default = DefinedByProduct
	}
}

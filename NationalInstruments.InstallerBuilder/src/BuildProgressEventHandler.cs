namespace NationalInstruments.InstallerBuilder
{
	/// <summary>Handles progress notifications raised while an installer is being built.</summary>
	public delegate void BuildProgressEventHandler(object sender, BuildProgressEventArgs eventArgs);
}

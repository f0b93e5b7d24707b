namespace NationalInstruments.InstallerBuilder
{
	/// <summary> This also passed to the client to let it know in which mode it's being run. </summary>
	public enum ExecutionMode 
	{
		/// <summary> Suppresses displaying any dialogs that the execuatble launches.</summary>
		Silent = 1,

		/// <summary> Suppresses displaying any dialogs that the execuatble launches AND tells the executable to silently wait to return until it is finished. </summary>
		WaitForCompletion = 64,

		/// <summary> Resumes the execution machinery as if that executable wasn't handled specially. It will launch in install mode; and if it's a C process will return when finished; and afterwards the installer will report back to the user correctly and reboot properly. If the next item is another execuatable that will be launched and the machinery will then revert to a WaitForCompletion mode. </summary>
		ResumeAfterRun = 192,

		/// <summary> Default value - Suppresses displaying any dialogs that the execuatble launches.</summary>
		Default = Silent
	}
}

namespace NationalInstruments.InstallerBuilder
{
	/// <summary>
    /// Used to track what happened after an installer build is started.
    /// NotStarted = no build initiated, 
    /// BuildCompleted = successfully produced an installer in the BuildDirectory, 
    /// ErrorOccurred = something went wrong (i.e., invalid configuration), 
    /// 
    /// -2 is an *undefined* state.
    /// </summary>
	public enum BuildStatus
	{
		/// <summary>not started state</summary>
		NotStarted = 1,

        /// <summary>successfully produced an installer in the BuildDirectory</summary>
		BuildCompleted = 0,
        
        /// <summary>something went wrong (i.e., invalid configuration)</summary>
		ErrorOccurred = -1,

		/// <summary>-2 is an *undefined* state.</summary>
		Unknown = -2,

		/// <summary>aborted state - handled at the UI level.</summary>
		Aborted = -100
	}
}

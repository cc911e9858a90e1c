namespace FENLEVIA.Karvonite
{
	/// <summary>
	/// Controls other Karvonite methods.
	/// </summary>
	/// <seealso cref="ObjectLibrary.CreateObjectSpace"/>
	/// <seealso cref="ObjectLibrary.DeleteObjectSpace"/>
	/// <seealso cref="ObjectLibrary.Open"/>
	/// <seealso cref="ObjectSpaceProgressCallback"/>
	/// <seealso cref="ObjectLibraryProgressCallback"/>
	/// <seealso cref="ObjectSpace.AutoTrack"/>
	/// <seealso cref="ObjectSpace.Synchronize"/>
	/// <seealso cref="ObjectSpace.Reconcile"/>
	public enum ProgressResult
	{
		/// <summary>
		/// Specifies that a process should continue.
		/// </summary>
		Continue,

		/// <summary>
		/// Specifies that a process should be canceled.
		/// </summary>
		Cancel
	
	} // ProgressResult

} // FENLEVIA.Karvonite

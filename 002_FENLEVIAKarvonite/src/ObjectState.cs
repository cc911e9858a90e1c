namespace FENLEVIA.Karvonite
{
	/// <summary>
	/// Specifies the state of an object in an object space.
	/// </summary>
	public enum ObjectState
	{
		/// <summary>
		/// Untracked is the zero value, so an unset state reads as Untracked.
		/// </summary>
		Untracked, Unchanged, New, Modified, Deleted

	} // ObjectState

} // FENLEVIA.Karvonite

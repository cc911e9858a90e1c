namespace FENLEVIA.Karvonite
{
	/// <summary>
	/// Specifies the state of an object space.
	/// </summary>
	public enum ObjectSpaceState
	{
		/// <summary>
		/// Unlike the other state enums, Open is the zero value here, so an unset field reads as
		/// Open.
		/// </summary>
		Open, Closed

	} // ObjectSpaceState

} // FENLEVIA.Karvonite

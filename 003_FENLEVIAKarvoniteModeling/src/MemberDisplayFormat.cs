namespace FENLEVIA.Karvonite.Modeling
{
	/// <summary>
	/// Specifies what to display for a class member property in the project model.
	/// </summary>
	public enum MemberDisplayFormat
	{
		/// <summary>
		/// Only the name of the member is displayed.
		/// </summary>
		Name, 
		/// <summary>
		/// The name together with its type is displayed.
		/// </summary>
		NameAndType,
		/// <summary>
		/// The full signature is displayed.
		/// </summary>
		FullSignature
	}
}

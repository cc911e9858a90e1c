namespace FENLEVIA.Karvonite.PersistenceBoundaries
{
	/// <summary>
	/// Identifies the reason why the fields of a class, struct, or collection were rejected for
	/// persistence.
	/// </summary>
	/// <seealso cref="PersistenceRejectedEventHandler"/>
	internal enum PersistentFieldRejectReason
	{
		/// <summary>
		/// Specifies that a field was not rejected.
		/// </summary>
		None,

		/// <summary>
		/// Specifies that a literal field was rejected for persistence.
		/// </summary>
		Literal,

		/// <summary>
		/// Specifies that a static field was rejected for persistence.
		/// </summary>
		Static,

		/// <summary>
		/// Specifies that the compiler-generated backing field of an auto-implemented property was rejected
		/// for persistence.
		/// </summary>
		BackingField,

		/// <summary>
		/// Specifies that a field was rejected for persistence because there was no applicable predefined type,
		/// class attributed as persistable, or struct attributed as persistable.
		/// </summary>
		Unsupported

	} // PersistentFieldRejectReason

} // FENLEVIA.Karvonite.PersistenceBoundaries

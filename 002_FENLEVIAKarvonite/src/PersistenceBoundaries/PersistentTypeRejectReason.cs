namespace FENLEVIA.Karvonite.PersistenceBoundaries
{
	/// <summary>
	/// Identifies the reason for rejecting a type for persistence.
	/// </summary>
	/// <seealso cref="PersistenceRejectedEventHandler"/>
	internal enum PersistentTypeRejectReason
	{
		/// <summary>
		/// Specifies that a type wasn't rejected.
		/// </summary>
		None,

		/// <summary>
		/// Specifies that an enumeration was rejected for persistence.
		/// </summary>
		Enumeration,

		/// <summary>
		/// Specifies that a predefined type was rejected for persistence.
		/// </summary>
		PredefinedType,

		/// <summary>
		/// Specifies that a persistable system type was rejected for persistence because it
		/// wasn't publicly visible.
		/// </summary>
		NonPublicSystemType,

		/// <summary>
		/// Specifies that a special type (pointer, delegate or reference type) was rejected
		/// for persistence.
		/// </summary>
		Unsupported

	} // PersistentTypeRejectReason

} // FENLEVIA.Karvonite.PersistenceBoundaries

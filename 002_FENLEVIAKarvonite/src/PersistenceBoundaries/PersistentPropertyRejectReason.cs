namespace FENLEVIA.Karvonite.PersistenceBoundaries
{
	/// <summary>
	/// Identifies the reason why the properties of a class or struct were rejected for
	/// persistence.
	/// </summary>
	/// <seealso cref="PersistenceRejectedEventHandler"/>
	internal enum PersistentPropertyRejectReason
	{
		/// <summary>
		/// Specifies that a property was not rejected.
		/// </summary>
		None,

		/// <summary>
		/// Specifies that a static property was rejected for persistence.
		/// </summary>
		Static,

		/// <summary>
		/// Specifies that a property was rejected because it was neither read-only nor
		/// read-write and, therefore, cannot be a persistent property.
		/// </summary>
		NotReadWrite,

		/// <summary>
		/// Specifies that an explicit interface member was rejected (they are never considered for
		/// persistence).
		/// </summary>
		ExplicitInterfaceMember,

		/// <summary>
		/// Specifies that a property was rejected for persistence because there was no applicable predefined type,
		/// class attributed as persistable, or struct attributed as persistable.
		/// </summary>
		Unsupported

	} // PersistentPropertyRejectReason

} // FENLEVIA.Karvonite.PersistenceBoundaries

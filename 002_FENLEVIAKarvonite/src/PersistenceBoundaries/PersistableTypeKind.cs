namespace FENLEVIA.Karvonite.PersistenceBoundaries
{
	/// <summary>
	/// Specifies the kind of a PersistableType.
	/// </summary>
	/// <seealso cref="PersistableType.IsNullable"/>
	public enum PersistableTypeKind
	{
		/// <summary>
		/// Indicates the PersistableType doesn't specify a kind.
		/// </summary>
		/// <remarks>
		/// <p class="note"><b>Note</b>&#160;&#160;An unregistered PersistableType always has a kind of None.</p>
		/// </remarks>
		None,

		/// <summary>
		/// Specifies that the PersistableType is a predefined type.
		/// </summary>
		PredefinedType,

		/// <summary>
		/// Specifies that the PersistableType is an enumeration (enum declaration).
		/// </summary>
		Enumeration,

		/// <summary>
		/// Specifies that the PersistableType is a type declared by a class declaration.
		/// </summary>
		Class,

		/// <summary>
		/// Specifies that a type is a single or multi-dimensional, or a jagged array.
		/// </summary>
		/// <seealso cref="InformationScope.CollectionInformation"/>
		Collection,

		/// <summary>
		/// Specifies that the PersistableType is a type declared by a struct declaration.
		/// </summary>
		Structure,

		/// <summary>
		/// Specifies that the PersistableType is a type declared by a class, struct, or interface declaration marked
		/// with the FENLEVIA.Karvonite.Dictionary attribute.
		/// </summary>
		/// <seealso cref="InformationScope.ObjectInformation"/>
		/// <seealso cref="System.Collections.IDictionary"/>
		Dictionary

	} // PersistableTypeKind

} // FENLEVIA.Karvonite.PersistenceBoundaries

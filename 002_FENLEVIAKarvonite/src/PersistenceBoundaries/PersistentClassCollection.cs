/*
 * Adds a lookup by CLR type to the Id-indexed collection of persistent classes. Contains serves
 * ObjectWriter when deciding whether a referenced object is written, and Find serves
 * CheckPersistentClass; both match the exact runtime type.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using FENLEVIA.Karvonite;


namespace FENLEVIA.Karvonite.PersistenceBoundaries
{
	/// <summary>
	/// Provides the collection type for <see cref="PersistentClass"/> objects.
	/// </summary>
	public sealed class PersistentClassCollection : PersistenceModelMemberCollection<PersistentClass>
	{
		#region Fields
		readonly Dictionary<Type, PersistentClass> itemsByType = new Dictionary<Type, PersistentClass>();
		#endregion

		#region Constructors
		internal PersistentClassCollection(IList<PersistentClass> list)
			: base(list)
		{
			// Two classes naming the same PersistableType make Dictionary.Add throw, so each type
			// maps to at most one class.
			foreach (PersistentClass persistableClass in list)
				this.itemsByType.Add(persistableClass.PersistableType, persistableClass);
		}
		#endregion

		#region Methods
		internal bool Contains(Type persistentType)
		{
			if (persistentType == null)
				throw new ArgumentNullException("persistentType");

			return this.itemsByType.ContainsKey(persistentType);
		}

		/// <summary>
		/// Returns null when the type is absent, leaving the error to the caller.
		/// </summary>
		internal PersistentClass Find(Type persistentType)
		{
			PersistentClass persistentClass = null;
			this.itemsByType.TryGetValue(persistentType, out persistentClass);
			return persistentClass;
		}
		#endregion
	}
}

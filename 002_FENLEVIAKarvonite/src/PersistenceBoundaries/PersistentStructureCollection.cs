/*
 * Adds a lookup by CLR type to the Id-indexed collection of persistent structures. Contains tests
 * membership and Find serves CheckPersistentStructure; both match the exact type.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using FENLEVIA.Karvonite;


namespace FENLEVIA.Karvonite.PersistenceBoundaries
{
	/// <summary>
	/// Represents the collection for <see cref="PersistentStructure"/> instances.
	/// </summary>
	public sealed class PersistentStructureCollection : PersistenceModelMemberCollection<PersistentStructure>
	{
		#region Fields
		readonly Dictionary<Type, PersistentStructure> itemsByType = new Dictionary<Type, PersistentStructure>();
		#endregion

		#region Constructors
		internal PersistentStructureCollection(IList<PersistentStructure> list)
			: base(list)
		{
			// Two structures naming the same PersistableType make Dictionary.Add throw, so each
			// type maps to at most one structure.
			foreach (PersistentStructure item in list)
				this.itemsByType.Add(item.PersistableType, item);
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
		internal PersistentStructure Find(Type persistentType)
		{
			PersistentStructure persistentStructure = null;
			this.itemsByType.TryGetValue(persistentType, out persistentStructure);
			return persistentStructure;
		}
		#endregion
	}
}

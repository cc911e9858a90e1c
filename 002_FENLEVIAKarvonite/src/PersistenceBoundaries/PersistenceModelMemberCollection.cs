using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace FENLEVIA.Karvonite.PersistenceBoundaries
{
	/// <summary>
	/// Provides the base class for generated type safe collections that are elements of a PersistenceModel.
	/// </summary>
	/// <typeparam name="T">A PersistenceModelMember</typeparam>
	public abstract class PersistenceModelMemberCollection<T> :
		ReadOnlyCollection<T> where T : PersistenceModelMember
	{
		#region Fileds
		/// <summary>
		/// Ids must be unique within the collection; a duplicate throws ArgumentException while it
		/// is built.
		/// </summary>
		readonly Dictionary<int, T> membersDictionary = new Dictionary<int, T>();
		#endregion

		#region Constructors

		internal PersistenceModelMemberCollection(IList<T> list)
			: base(list)
		{
			foreach (T member in this)
				this.membersDictionary.Add(member.Id, member);
		}
		#endregion

		#region Methods
		/// <summary>
		/// Searches for a <see cref="PersistenceModelMember"/> instance that has the spcified id.
		/// </summary>
		/// <param name="id">The unique identity.</param>
		/// <returns>A <see cref="PersistenceModelMember"/> instance that has the spcified id.</returns>
		internal T Find(int id)
		{
			T member;
			// Returns null when the Id is unknown.
			membersDictionary.TryGetValue(id, out member);
			return member;
		}
		#endregion
	}
}

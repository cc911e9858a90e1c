/*
 * Describes a persistable value type. Only its declared fields and properties count, since a
 * struct has no base type to walk. The constructor builds the member id map and ordered list
 * directly, with fields first and then properties. It throws ArgumentException on a duplicate
 * member id. InitializeType rejects reference types, and CreateInstance returns a boxed default
 * value through Activator.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Xml;

namespace FENLEVIA.Karvonite.PersistenceBoundaries
{
	/// <summary>
	/// Defines a structure for persistence.
	/// </summary>
	public sealed class PersistentStructure : PersistentType
	{
		/// <summary>
		/// Member id lookup used by GetMember.
		/// </summary>
		private readonly Dictionary<int, PersistentDataMember> allMembers = new Dictionary<int, PersistentDataMember>();
		private ReadOnlyCollection<PersistentDataMember> allMembersCollection;

		internal PersistentStructure(PersistenceModel model, XmlNode structNode)
			: base(model, structNode)
		{
			List<PersistentDataMember> members = new List<PersistentDataMember>();
			foreach (PersistentField persistentField in this.DeclaredFields)
			{
				this.allMembers.Add(persistentField.Id, persistentField);
				members.Add(persistentField);
			}
			foreach (PersistentProperty persistentProperty in this.DeclaredProperties)
			{
				this.allMembers.Add(persistentProperty.Id, persistentProperty);
				members.Add(persistentProperty);
			}
			this.allMembersCollection = new ReadOnlyCollection<PersistentDataMember>(members);
		}

		internal override ReadOnlyCollection<PersistentDataMember> AllMembers
		{
			get { return this.allMembersCollection; }
		}

		/// <summary>
		/// Activator.CreateInstance on a value type returns its boxed zeroed value; no constructor
		/// needs to be declared.
		/// </summary>
		internal override object CreateInstance()
		{
			return Activator.CreateInstance(this.PersistableType);
		}

		/// <summary>
		/// Returns null when no declared member has this id.
		/// </summary>
		internal override PersistentDataMember GetMember(int id)
		{
			PersistentDataMember result;
			this.allMembers.TryGetValue(id, out result);
			return result;
		}

		internal override void InitializeType(XmlNode typeNode)
		{
			if (!this.PersistableType.IsValueType)
			{
				throw new PersistenceModelException(
					string.Format(
						CultureInfo.InvariantCulture,
						"The type '{0}' has been defined as a persistent structure but it is not. Check the persistence model.",
						this.PersistableType.FullName));
			}
		}
	}
}

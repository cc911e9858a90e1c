using System;
using System.Reflection;
using System.Xml;

using FENLEVIA.Karvonite.PredefinedTypes;

namespace FENLEVIA.Karvonite.PersistenceBoundaries
{
	/// <summary>
	/// Provides the base class for <see cref="PersistentProperty"/> and <see cref="PersistentField"/> classes.
	/// </summary>
	public abstract class PersistentDataMember : PersistenceModelMember
	{
		#region Fields
		private static readonly Type genericCollectionType = typeof(System.Collections.Generic.ICollection<>);
		private static readonly Type genericDictionaryType = typeof(System.Collections.Generic.IDictionary<,>);
		private ConstructorInfo collectionConstructorInfo;
		private CollectionItemInfo[] collectionItemInfo;
		private readonly PersistentType declaringType;
		private bool initialized;
		private Type persistableType;
		private int persistableTypeId;
		private PersistableTypeKind persistableTypeKind;
		private PersistentType persistentType;
		private PredefinedType predefinedType;
		#endregion

		#region Constructors
		internal PersistentDataMember(PersistentType declaringType, XmlNode node)
			: base(declaringType.PersistenceModel, node)
		{
			this.declaringType = declaringType;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets the PersistentType that declared this data member.
		/// </summary>
		public PersistentType DeclaringType { get { return this.declaringType; } }

		internal ConstructorInfo CollectionConstructorInfo { get { return this.collectionConstructorInfo; } }

		internal CollectionItemInfo[] CollectionItemInfo { get { return this.collectionItemInfo; } }

		internal Type PersistableType { get { return this.persistableType; } }

		internal int PersistableTypeId { get { return this.persistableTypeId; } }

		/// <summary>
		/// Gets a PersistableTypeKind value that describes the persistable type of this class.
		/// </summary>
		public PersistableTypeKind PersistableTypeKind { get { return this.persistableTypeKind; } }

		internal PredefinedType PredefinedType { get { return this.predefinedType; } }

		internal PersistentType PersistentType { get { return persistentType; } }
		#endregion

		#region Methods
		/// <summary>
		/// Must run once, after SetPersistableType has been called; the first matching rule wins,
		/// so enums are tested before predefined types and value types before classes.
		/// </summary>
		internal void Initialize()
		{
			if (this.initialized)
				throw new InvalidOperationException("Data member cannot be initialized again.");

			// Set before the work, so a call that throws part way still cannot be retried.
			this.initialized = true;

			if (this.persistableType.IsEnum)
			{
				this.persistableTypeKind = PersistableTypeKind.Enumeration;
				// Enumerations carry no type identity; they are written by their name through
				// ToString.
				this.persistableTypeId = 0;
				return;
			}

			this.predefinedType = PredefinedType.GetPredefinedType(this.persistableType);
			if (this.predefinedType != null)
			{
				this.persistableTypeKind = PersistableTypeKind.PredefinedType;
				this.persistableTypeId = this.predefinedType.Id;
				return;
			}

			// Generic value types and arrays skip this rule and fall through to the collection
			// checks.
			if (this.persistableType.IsValueType && !this.persistableType.IsGenericType && !this.persistableType.IsArray)
			{
				this.persistentType = this.PersistenceModel.CheckPersistentStructure(this.persistableType, out this.persistableTypeId);
				this.persistableTypeKind = PersistableTypeKind.Structure;
				return;
			}

			if (this.persistableType.IsClass && !this.persistableType.IsGenericType && !this.persistableType.IsArray)
			{
				// Throws PersistenceModelException if the class is not part of the model.
				this.persistentType = this.PersistenceModel.CheckPersistentClass(this.persistableType, out this.persistableTypeId);
				this.persistableTypeKind = PersistableTypeKind.Class;
				return;
			}

			// It's either IDictionary<,> or (IDictionary + IEnumerable) or (IEnumerable)...
			Type dictType = PersistenceModelHelper.GetInterface(this.persistableType, genericDictionaryType);

			// Dictionaries are tested before collections because an IDictionary<,> type also
			// implements ICollection<KeyValuePair<,>>.
			if (dictType != null)
			{
				this.collectionConstructorInfo = PersistenceModelHelper.GetDefaultConstructor(this.persistableType);
				this.persistableTypeKind = PersistableTypeKind.Dictionary;
				Type[] itemTypes = dictType.GetGenericArguments();
				// Index 0 describes keys and index 1 describes values; the writer relies on this
				// order.
				this.collectionItemInfo = new CollectionItemInfo[2];
				this.collectionItemInfo[0] = new CollectionItemInfo(this.PersistenceModel, itemTypes[0]);
				this.collectionItemInfo[1] = new CollectionItemInfo(this.PersistenceModel, itemTypes[1]);
				return;
			}

			Type colType = PersistenceModelHelper.GetInterface(this.persistableType, genericCollectionType);
			if (colType != null)
			{
				this.collectionConstructorInfo = PersistenceModelHelper.GetDefaultConstructor(this.persistableType);
				this.persistableTypeKind = PersistableTypeKind.Collection;
				Type itemType = colType.GetGenericArguments()[0];
				this.collectionItemInfo = new CollectionItemInfo[1];
				this.collectionItemInfo[0] = new CollectionItemInfo(this.PersistenceModel, itemType);
				return;
			}

			// Reached for generic or array types that implement neither IDictionary<,> nor
			// ICollection<>.
			throw new PersistenceModelException("Data member does not map to a valid persistent type.");
		}

		/// <summary>
		/// When overridden in a derived class gets the persistable value of a member of the specified instance.
		/// </summary>
		/// <param name="instance">The instance for whome the get method should be executed.</param>
		/// <returns>A System::Object instance.</returns>
		internal abstract object GetValue(object instance);

		/// <summary>
		/// Called by derived constructors; Initialize reads this value.
		/// </summary>
		internal void SetPersistableType(Type persistableType) { this.persistableType = persistableType; }

		/// <summary>
		/// When overridden in a derived class sets the persistable value of a member of the specified instance.
		/// </summary>
		/// <param name="instance">The instance for whome the set method should be executed.</param>
		/// <param name="value">The value to be set.</param>
		internal abstract void SetValue(object instance, object value);
		#endregion
	}
}

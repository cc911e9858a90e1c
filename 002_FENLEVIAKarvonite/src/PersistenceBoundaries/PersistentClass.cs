/*
 * Describes one persistable reference type from the XML persistence model and prepares its member
 * layout. InitializeType checks the type, finds its default constructor and reads the
 * ChangeTrackingMode attribute. Initialize links the base class, and Prepare then builds derived
 * classes, inherited fields and properties, the member id map and the flag for class-typed
 * members. Prepare walks BaseClass chains, so every class must be initialized before any is
 * prepared. Initialize and Prepare each throw if called a second time.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Reflection;
using System.Xml;

namespace FENLEVIA.Karvonite.PersistenceBoundaries
{
	/// <summary>
	/// Defines a class for persistence.
	/// </summary>
	public sealed class PersistentClass : PersistentType
	{
		/// <summary>
		/// Member id lookup for GetMember, built only by Prepare.
		/// </summary>
		private Dictionary<int, PersistentDataMember> allMembers;
		private ReadOnlyCollection<PersistentDataMember> allMembersCollection;
		private bool allowInstances;
		private PersistentClass baseClass;
		[CLSCompliant(false)]
		private ChangeTrackingMode changeTrackingMode;
		private ConstructorInfo defaultConstructorInfo;
		private PersistentClassCollection derivedClasses;
		private PersistentFieldCollection fields;
		private bool hasPersistentClasses;
		private bool initialized;
		private bool prepared;
		private PersistentPropertyCollection properties;
		private bool supportsManualChangeTracking;

		internal PersistentClass(PersistenceModel model, XmlNode classNode)
			: base(model, classNode)
		{
		}

		/// <summary>
		/// IsAssignableFrom matches descendants at any depth, not just direct subclasses, in the
		/// order the model lists them.
		/// </summary>
		private void InitializeDerivedClasses()
		{
			List<PersistentClass> memberTypes = new List<PersistentClass>();
			foreach (PersistentClass persistentClass in this.PersistenceModel.Classes)
			{
				if (((object)persistentClass != (object)this) && this.PersistableType.IsAssignableFrom(persistentClass.PersistableType))
				{
					memberTypes.Add(persistentClass);
				}
			}
			this.derivedClasses = new PersistentClassCollection(memberTypes);
		}

		/// <summary>
		/// Walks from this class to the root, inserting each field at index 0. Example: A declares
		/// a1, a2 and B : A declares b1, b2, so B gets a2, a1, b2, b1: base classes first, each
		/// class's own fields reversed.
		/// </summary>
		private void InitializeFields()
		{
			List<PersistentField> memberFields = new List<PersistentField>();
			PersistentClass persistentClass = this;
			while (persistentClass != null)
			{
				foreach (PersistentField field in persistentClass.DeclaredFields)
				{
					memberFields.Insert(0, field);
				}
				persistentClass = persistentClass.BaseClass;
			}
			this.fields = new PersistentFieldCollection(memberFields);
		}

		/// <summary>
		/// Same walk and ordering as InitializeFields, applied to properties.
		/// </summary>
		private void InitializeProperties()
		{
			List<PersistentProperty> memberProperties = new List<PersistentProperty>();
			PersistentClass persistentClass = this;
			while (persistentClass != null)
			{
				foreach (PersistentProperty property in persistentClass.DeclaredProperties)
				{
					memberProperties.Insert(0, property);
				}
				persistentClass = persistentClass.BaseClass;
			}
			this.properties = new PersistentPropertyCollection(memberProperties);
		}

		internal bool AllowInstances
		{
			get { return this.allowInstances; }
		}

		internal override ReadOnlyCollection<PersistentDataMember> AllMembers
		{
			get
			{
				return this.allMembersCollection;
			}
		}

		internal ConstructorInfo ConstructorInfo
		{
			get
			{
				return this.defaultConstructorInfo;
			}
		}

		/// <summary>
		/// defaultConstructorInfo is set only for non-abstract types, in InitializeType.
		/// </summary>
		internal override object CreateInstance()
		{
			return this.defaultConstructorInfo.Invoke(null);
		}

		/// <summary>
		/// Returns null for an id that is not in the map.
		/// </summary>
		internal override PersistentDataMember GetMember(int id)
		{
			PersistentDataMember result;
			this.allMembers.TryGetValue(id, out result);
			return result;
		}

		internal bool HasPersistentClasses
		{
			get { return this.hasPersistentClasses; }
		}

		/// <summary>
		/// The base class is null when the CLR base type has no entry in the model, and that ends
		/// the base-class walks.
		/// </summary>
		internal void Initialize()
		{
			if (this.initialized)
			{
				throw new InvalidOperationException("Persistent class cannot be initialized again.");
			}
			this.baseClass = this.PersistenceModel.Classes.Find(this.PersistableType.BaseType);
			this.initialized = true;
		}

		internal bool Initialized
		{
			get { return this.initialized; }
		}

		/// <summary>
		/// Struct types are rejected here. Abstract types need no constructor, and AllowInstances
		/// is false for them.
		/// </summary>
		internal override void InitializeType(XmlNode typeNode)
		{
			if (this.PersistableType.IsValueType)
			{
				throw new PersistenceModelException(
					string.Format(
						CultureInfo.InvariantCulture,
						"The type '{0}' is a structure but it has been defined as a persistent class. Check the persistence model.",
						this.PersistableType.FullName));
			}
			if (!this.PersistableType.IsAbstract)
			{
				this.defaultConstructorInfo = PersistenceModelHelper.GetDefaultConstructor(this.PersistableType);
				if (this.defaultConstructorInfo == null)
				{
					throw new PersistenceModelException(
						string.Format(
							CultureInfo.InvariantCulture,
							"The type '{0}' has no default constructor. Check the persistence model.",
							this.PersistableType.FullName));
				}
			}

			XmlAttribute changeTrackingModeAttribute = typeNode.Attributes["ChangeTrackingMode"];
			if (changeTrackingModeAttribute != null)
			{
				this.changeTrackingMode = (ChangeTrackingMode)Enum.Parse(typeof(ChangeTrackingMode), changeTrackingModeAttribute.Value, true);
			}

			this.allowInstances = !this.PersistableType.IsAbstract;
			// True when the type implements INotifyPropertyChanged. ObjectSlot then uses events
			// instead of snapshots in the Default mode.
			this.supportsManualChangeTracking = (typeof(System.ComponentModel.INotifyPropertyChanged).IsAssignableFrom(this.PersistableType));
		}

		/// <summary>
		/// Fields come before properties in AllMembers, and snapshots index their values by that
		/// order. Dictionary.Add throws ArgumentException if two members anywhere in the hierarchy
		/// share an id.
		/// </summary>
		internal void Prepare()
		{
			if (this.prepared)
			{
				throw new InvalidOperationException("Persistent class cannot be prepared again.");
			}
			this.InitializeDerivedClasses();
			this.InitializeFields();
			this.InitializeProperties();

			this.allMembers = new Dictionary<int, PersistentDataMember>();

			List<PersistentDataMember> members = new List<PersistentDataMember>();
			foreach (PersistentField persistentField in this.fields)
			{
				this.allMembers.Add(persistentField.Id, persistentField);
				members.Add(persistentField);
			}
			foreach (PersistentProperty persistentProperty in this.properties)
			{
				this.allMembers.Add(persistentProperty.Id, persistentProperty);
				members.Add(persistentProperty);
			}
			this.allMembersCollection = new ReadOnlyCollection<PersistentDataMember>(members);

			foreach (PersistentDataMember member in this.allMembers.Values)
			{
				// Stops at the first member that refers to a class, directly or as a collection
				// item, dictionary key or dictionary value type.
				this.hasPersistentClasses = member.PersistableTypeKind == PersistableTypeKind.Class
					|| member.PersistableTypeKind == PersistableTypeKind.Collection && member.CollectionItemInfo[0].PersistableTypeKind == PersistableTypeKind.Class
					|| member.PersistableTypeKind == PersistableTypeKind.Dictionary && (member.CollectionItemInfo[0].PersistableTypeKind == PersistableTypeKind.Class || member.CollectionItemInfo[1].PersistableTypeKind == PersistableTypeKind.Class);
				if (this.hasPersistentClasses)
				{
					break;
				}
			}

			this.prepared = true;
		}

		/// <summary>
		/// Gets the persistent base class.
		/// </summary>
		public PersistentClass BaseClass
		{
			get { return this.baseClass; }
		}

		/// <summary>
		/// Gets the change tracking mode of the type.
		/// </summary>
		[CLSCompliant(false)]
		public ChangeTrackingMode ChangeTrackingMode
		{
			get { return this.changeTrackingMode; }
		}

		/// <summary>
		/// Gets the derived persistent classes.
		/// </summary>
		public PersistentClassCollection DerivedClasses
		{
			get { return this.derivedClasses; }
		}

		/// <summary>
		/// Gets the persistent fields.
		/// </summary>
		public PersistentFieldCollection Fields
		{
			get { return this.fields; }
		}

		/// <summary>
		/// Gets the persistent properties.
		/// </summary>
		public PersistentPropertyCollection Properties
		{
			get { return this.properties; }
		}

		/// <summary>
		/// Gets a value indicating whether the class supports manual change tracking.
		/// </summary>
		public bool SupportsManualChangeTracking
		{
			get { return this.supportsManualChangeTracking; }
		}
	}
}

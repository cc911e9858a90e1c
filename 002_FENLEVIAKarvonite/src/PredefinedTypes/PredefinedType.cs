/*
 * Keeps a registry of built-in types and their serializers, filled once by the static constructor
 * and read in two ways: by a type's FullName, or by an assembly-qualified name that begins with a
 * registered type and assembly name. Each subclass passes its id, type name and assembly name to
 * the base constructor and sets its TypeSerializer there. PersistentDataMember.Initialize uses the
 * FullName lookup to mark a member as a predefined type, and ObjectWriter then calls that entry's
 * TypeSerializer.Serialize.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

namespace FENLEVIA.Karvonite.PredefinedTypes
{
	/// <summary>
	/// Provides methods to register predefined types and their 
	/// associated <see cref="TypeSerializer"/> instances.
	/// </summary>
	internal abstract class PredefinedType
	{
		#region Fields
		/// <summary>
		/// Both dictionaries hold the same instances; serializersById is enumerated by the prefix
		/// search, serializersByType answers the FullName lookup.
		/// </summary>
		static readonly Dictionary<int, PredefinedType> serializersById;
		static readonly Dictionary<string, PredefinedType> serializersByType;

		readonly string assemblyName;
		readonly int id;
		TypeSerializer typeSerializer;
		readonly string typeName;
		#endregion

		#region Constructors
		static PredefinedType()
		{
			serializersById = new Dictionary<int, PredefinedType>();
			serializersByType = new Dictionary<string, PredefinedType>();

			// An exception thrown here surfaces as TypeInitializationException on every later use
			// of this class.
			RegisterPredefinedTypes();
		}

		protected PredefinedType(int id, string typeName, string assemblyName)
		{
			this.id = id;
			this.typeName = typeName;
			this.assemblyName = assemblyName;
		}
		#endregion

		#region Methods
		/// <summary>
		/// Registers a specific kind of predefined type.
		/// </summary>
		/// <param name="predefinedType">An instance of the predefined type.</param>
		static void Register(PredefinedType predefinedType)
		{
			Debug.Assert(predefinedType != null);

			// Duplicates are checked on both keys, so an id or a type name can be registered only
			// once.
			if (serializersById.ContainsKey(predefinedType.id))
				throw new InvalidOperationException(string.Format(
					CultureInfo.InvariantCulture,
					"A predefined type with the id '{0}' already exists.", predefinedType.Id));

			if (serializersByType.ContainsKey(predefinedType.TypeName))
				throw new InvalidOperationException(string.Format(
					CultureInfo.InvariantCulture,
					"A predefined type for '{0}' already exists.", predefinedType.TypeName));

			serializersById.Add(predefinedType.Id, predefinedType);
			serializersByType.Add(predefinedType.TypeName, predefinedType);
		}

		static void RegisterPredefinedTypes()
		{
			// Seventeen types are registered; each name includes ", mscorlib", so none is a prefix
			// of another and the prefix search finds at most one match.
			Register(new BooleanPredefinedType());
			Register(new BytePredefinedType());
			Register(new CharPredefinedType());
			Register(new DateTimePredefinedType());
			Register(new DecimalPredefinedType());
			Register(new DoublePredefinedType());
			Register(new GuidPredefinedType());
			Register(new Int16PredefinedType());
			Register(new Int32PredefinedType());
			Register(new Int64PredefinedType());
			Register(new SinglePredefinedType());
			Register(new StringPredefinedType());
			Register(new TimeSpanPredefinedType());
			Register(new SBytePredefinedType());
			Register(new UInt16PredefinedType());
			Register(new UInt32PredefinedType());
			Register(new UInt64PredefinedType());
		}

		protected void SetTypeSerializer(TypeSerializer typeSerializer)
		{
			// Until a subclass constructor calls this, TypeSerializer is null.
			this.typeSerializer = typeSerializer;
		}

		internal static PredefinedType GetPredefinedType(Type type)
		{
			if (type == null)
				throw new ArgumentNullException("type");

			PredefinedType serializer;
			// Compares the namespace-qualified name only, ignoring the assembly, and returns null
			// when the type is not registered.
			serializersByType.TryGetValue(type.FullName, out serializer);

			return serializer;
		}

		internal static PredefinedType GetPredefinedType(string assemblyQualifedName)
		{
			if (assemblyQualifedName == null)
				throw new ArgumentNullException("assemblyQualifedName");

			// Matches ordinally; a name like "System.Int32, mscorlib" followed by version details
			// matches Int32, while one whose assembly part differs does not.
			foreach (PredefinedType serializer in serializersById.Values)
				if (assemblyQualifedName.StartsWith(serializer.FriendlyName, StringComparison.Ordinal))
					return serializer;

			return null;
		}

		internal string FriendlyName
		{
			get
			{
				// Gives, for example, "System.Int32, mscorlib".
				return string.Format(CultureInfo.InvariantCulture,
					"{0}, {1}", this.typeName, this.assemblyName);
			}
		}

		/// <summary>
		/// Gets the identity of this predefined type.
		/// </summary>
		internal int Id { get { return this.id; } }

		/// <summary>
		/// Determines whether the specified type is a predefined type.
		/// </summary>
		/// <param name="type">A type instance.</param>
		/// <returns><b>true</b> if the specified type is a predefined type; otherwise <b>false</b>.</returns>
		internal static bool IsPredefinedType(Type type)
		{
			if (type == null)
				throw new ArgumentNullException("type");

			// Uses the prefix lookup, so unlike GetPredefinedType(Type) it also requires the
			// assembly name to match.
			return GetPredefinedType(type.AssemblyQualifiedName) != null;
		}

		internal string TypeName { get { return typeName; } }

		internal TypeSerializer TypeSerializer { get { return typeSerializer; } }
		#endregion
	}
}

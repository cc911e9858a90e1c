/*
 * Decides by reflection which types, fields and properties can be persisted, returning a reject
 * reason for the first rule a member or type breaks, and supplies the member lookups used when
 * building a model. Field and property checks both end in IsDataMemberTypeSupported, which accepts
 * single-dimension arrays and generic collections or dictionaries whose argument types pass
 * IsTypeSupported, and otherwise applies IsTypeSupported to the type itself. Type checks add rules
 * for enumerations, predefined types and non-public types from assemblies recognised as system
 * assemblies by their company attribute.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using FENLEVIA.Karvonite.PredefinedTypes;

namespace FENLEVIA.Karvonite.PersistenceBoundaries
{
	/// <summary>
	/// Helps to build persistence models.
	/// </summary>
	internal static class PersistenceModelHelper
	{
		// Members
		private const BindingFlags bindingFlagsForDeclaredDataMember = BindingFlags.IgnoreCase | BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		private static readonly Type[] emptyTypes = new Type[] { };
		private static readonly Type genericCollectionType = typeof(ICollection<>);
		private static readonly Type genericDictionaryType = typeof(IDictionary<,>);

		/// <summary>
		/// Arrays must have rank 1 and a non-array element type, so int[] passes while int[,] and
		/// int[][] fail.
		/// </summary>
		private static bool IsDataMemberTypeSupported(Type type)
		{
			if (type.IsArray)
			{
				// Multidimensional and jagged arrays are not supported
				if (type.GetArrayRank() > 1)
					return false;

				if (type.GetElementType().IsArray)
					return false;

				if (!IsTypeSupported(type.GetElementType()))
					return false;

				return true;
			}
			else if (type.IsGenericType)
			{
				Type[] interfaces = type.GetInterfaces();
				Type targetInterface = null;

				// The dictionary interface is searched first because a dictionary also implements
				// ICollection of KeyValuePair, whose generic argument would fail IsTypeSupported;
				// taking IDictionary checks the key and value types instead.
				foreach (Type i in interfaces)
				{
					// Matching by assembly and namespace-qualified name lets a constructed
					// interface such as ICollection<int> match the open definition, whose FullName
					// is the same arity-suffixed name.
					if (i.Assembly == genericDictionaryType.Assembly && i.Namespace + "." + i.Name == genericDictionaryType.FullName)
					{
						targetInterface = i;
						break;
					}
				}

				if (targetInterface == null)
				{
					foreach (Type i in interfaces)
					{
						if (i.Assembly == genericCollectionType.Assembly && i.Namespace + "." + i.Name == genericCollectionType.FullName)
						{
							targetInterface = i;
							break;
						}
					}
				}

				// Generic types implementing neither interface, such as Nullable<int>, are
				// rejected.
				if (targetInterface == null)
					return false;

				Type[] args = targetInterface.GetGenericArguments();

				// Each generic argument must itself be a non-generic supported type, so
				// List<List<int>> fails.
				foreach (Type t in args)
				{
					if (!IsTypeSupported(t))
						return false;
				}

				return true;
			}
			else
			{
				if (!IsTypeSupported(type))
					return false;

				return true;
			}
		}

		/// <summary>
		/// A type declared in the global namespace has a null Namespace and fails this check.
		/// </summary>
		private static bool IsValidNamespace(Type type)
		{
			return type.Namespace != null && !type.Namespace.StartsWith("<", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Rejects generic types, interfaces, nested types, static classes (which reflection
		/// reports as abstract and sealed) and delegates; ordinary abstract classes and value types
		/// still pass.
		/// </summary>
		private static bool IsTypeSupported(Type type)
		{
			if (!IsValidNamespace(type))
				return false;

			if (type.IsGenericType)
				return false;

			if (type.IsInterface)
				return false;

			if (type.IsNested)
				return false;

			if (type.IsAbstract && type.IsSealed)
				return false;


			if (typeof(Delegate).IsAssignableFrom(type))
				return false;

			return true;
		}


		// Internal code
		internal static PersistentFieldRejectReason CanBePersistentField(FieldInfo fieldInfo)
		{
			// Validate IsConstant
			if (fieldInfo.IsLiteral)
				return PersistentFieldRejectReason.Literal;

			// Validate compiler-generated backing field
			if (fieldInfo.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), false))
				return PersistentFieldRejectReason.BackingField;

			// Validate IsStatic
			if (fieldInfo.IsStatic)
				return PersistentFieldRejectReason.Static;

			// Validate type
			if (!IsDataMemberTypeSupported(fieldInfo.FieldType))
				return PersistentFieldRejectReason.Unsupported;

			// Checks run in a fixed order, so a field breaking several rules reports the first:
			// literal, compiler-generated backing field, static, then type; read-only fields are
			// not rejected here.
			return PersistentFieldRejectReason.None;
		}


		/// <summary>
		/// Both accessors must exist, though either may be non-public because GetGetMethod(true)
		/// and GetSetMethod(true) are used; static is detected from either accessor, and explicit
		/// interface implementations are recognised by the dot in their reflected name.
		/// </summary>
		internal static PersistentPropertyRejectReason CanBePersistentProperty(PropertyInfo propertyInfo)
		{
			// Check if read-write
			if (!propertyInfo.CanWrite || !propertyInfo.CanRead)
				return PersistentPropertyRejectReason.NotReadWrite;

			// Check static
			bool isStatic = (propertyInfo.CanRead && propertyInfo.GetGetMethod(true).IsStatic) || (propertyInfo.CanWrite && propertyInfo.GetSetMethod(true).IsStatic);

			if (isStatic)
				return PersistentPropertyRejectReason.Static;

			// Explicit interface members unsupported
			if (propertyInfo.Name.Contains("."))
				return PersistentPropertyRejectReason.ExplicitInterfaceMember;

			// Validate type
			if (!IsDataMemberTypeSupported(propertyInfo.PropertyType))
				return PersistentPropertyRejectReason.Unsupported;

			return PersistentPropertyRejectReason.None;
		}
		/// <summary>
		/// Enumerations and predefined types are reported before the general rules; a non-public
		/// type is reported as NonPublicSystemType only when IsSystemType also holds, while other
		/// non-public types go on to IsTypeSupported.
		/// </summary>
		internal static PersistentTypeRejectReason CanBePersistentType(Type type)
		{
			// Check enumeration
			if (type.IsEnum)
				return PersistentTypeRejectReason.Enumeration;

			// Check if predefined type
			if (PredefinedType.IsPredefinedType(type))
				return PersistentTypeRejectReason.PredefinedType;

			if (!type.IsPublic && IsSystemType(type))
				return PersistentTypeRejectReason.NonPublicSystemType;

			// Check reference type
			if (!IsTypeSupported(type))
				return PersistentTypeRejectReason.Unsupported;

			return PersistentTypeRejectReason.None;
		}
        /// <summary>
        /// Looks up instance fields of any visibility declared on this type itself, ignoring case
        /// and inherited members; if two names differ only by case, reflection raises an
        /// ambiguous-match error.
        /// </summary>
        internal static FieldInfo GetDeclaredField(Type type, string fieldName)
        {
            return type.GetField(fieldName, bindingFlagsForDeclaredDataMember);
        }
        internal static FieldInfo[] GetDeclaredFields(Type type)
        {
            return type.GetFields(bindingFlagsForDeclaredDataMember);
        }
        internal static PropertyInfo[] GetDeclaredProperties(Type type)
        {
            return type.GetProperties(bindingFlagsForDeclaredDataMember);
        }
        /// <summary>
        /// Returns the parameterless instance constructor of any visibility, or null when the type
        /// has none.
        /// </summary>
        internal static ConstructorInfo GetDefaultConstructor(Type type)
        {
            return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, emptyTypes, null);
        }
        /// <summary>
        /// Uses the same assembly-and-name match as IsDataMemberTypeSupported, so an open generic
        /// such as typeof(ICollection&lt;&gt;) returns the constructed interface the type
        /// implements, the first one from GetInterfaces, or null.
        /// </summary>
        internal static Type GetInterface(Type sourceType, Type interfaceTypeToSearch)
        {
            Type[] interfaces = sourceType.GetInterfaces();

            foreach (Type i in interfaces)
            {
                if (i.Assembly == interfaceTypeToSearch.Assembly && i.Namespace + "." + i.Name == interfaceTypeToSearch.FullName)
                    return i;
            }

            return null;
        }
        /// <summary>
        /// Reflection-only assemblies cannot create attribute instances, so their attribute data is
        /// matched as text; loaded assemblies are checked through the first
        /// AssemblyCompanyAttribute with an ordinal prefix test. An assembly with no company
        /// attribute counts as non-system.
        /// </summary>
        internal static bool IsSystemAssembly(Assembly assembly)
        {
            if (assembly.ReflectionOnly)
            {
                IList<CustomAttributeData> attributes = CustomAttributeData.GetCustomAttributes(assembly);

                for (int r = 0; r < attributes.Count; r++)
                {
                    if (attributes[r].ToString().Contains("AssemblyCompanyAttribute(\"Microsoft"))
                        return true;
                }
            }
            else
            {
                object[] attributes = assembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);

                if (attributes.Length > 0)
                {
                    string company = (attributes[0] as AssemblyCompanyAttribute).Company;
                    return company != null && company.StartsWith("Microsoft", StringComparison.Ordinal);
                }
            }

            return false;
        }
        internal static bool IsSystemType(Type type)
        {
            return IsSystemAssembly(type.Assembly);
        }
	}
}

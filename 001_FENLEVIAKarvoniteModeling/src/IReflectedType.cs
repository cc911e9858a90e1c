/*
 * Describes, without behavior of its own, the metadata read about one type: its name forms,
 * assembly, declared fields and properties, interfaces, classification flags and persistence kind,
 * with nested IReflectedType references for collection items and dictionary keys and values.
 */
using System.Collections.ObjectModel;
using FENLEVIA.Karvonite.PersistenceBoundaries;

namespace FENLEVIA.Karvonite.Modeling
{
   /// <summary>
   /// Defines an abstraction for a reflected type
   /// </summary>
   public interface IReflectedType
   {
      string AssemblyName { get; }

      string AssemblyQualifiedName { get; }

      string[] BaseTypes { get; }

      /// <summary>
      /// Returns another IReflectedType, so the item type is inspected through this same interface.
      /// </summary>
      IReflectedType CollectionItemType { get; }

      ReadOnlyCollection<IMappedField> DeclaredFields { get; }

      ReadOnlyCollection<IMappedProperty> DeclaredProperties { get; }

      IReflectedType DictionaryKeyType { get; }

      IReflectedType DictionaryValueType { get; }

      string DisplayName { get; }

      string FriendlyName { get; }

      string FullName { get; }

      string FullDisplayName { get; }

      /// <summary>
      /// Looks up one entry by name, of the kind listed in DeclaredFields; what an unknown name
      /// yields is left to implementations.
      /// </summary>
      IMappedField GetDeclaredField(string name);

      IMappedProperty GetDeclaredProperty(string name);

      IReflectedType GetInterface(string name);

      bool GlobalAssemblyCache { get; }

      bool HasDataMembers { get; }

      bool HasDefaultConstructor { get; }

      InheritanceModifier InheritanceModifier { get; }

      ReadOnlyCollection<IReflectedType> Interfaces { get; }

      bool IsAbstract { get; }

      bool IsArray { get; }

      bool IsClass { get; }

      bool IsCollection { get; }

      bool IsDictionary { get; }

      bool IsEnum { get; }

      bool IsInterface { get; }

      bool IsGenericType { get; }

      bool IsPublic { get; }

      bool IsPredefined { get; }

      bool IsSealed { get; }

      bool IsStatic { get; }

      bool IsValueType { get; }

      string Name { get; }

      string Namespace { get; }

      /// <summary>
      /// Only member whose type comes from the PersistenceBoundaries namespace imported above.
      /// </summary>
      PersistableTypeKind PersistableTypeKind { get; }
   }
}

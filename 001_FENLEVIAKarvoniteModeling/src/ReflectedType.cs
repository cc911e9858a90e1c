/*
 * Reads a System.Type once and keeps what the modeling view needs as plain, serializable data.
 * That data covers names in several forms, type flags, a PersistableTypeKind, the chain of base
 * types, and item, key and value types for collections and dictionaries. Non-leaf instances also
 * keep their interfaces and declared fields and properties. Populate computes every value in the
 * constructor, and the public members only return stored results. The leaf flag stops expansion
 * into members and interfaces, and the private itemTypes flag stops item types from having item
 * types of their own; together they keep the graph finite when types refer to each other.
 * MappedType extends this class for the top-level types of an assembly.
 */
using FENLEVIA.Karvonite.PersistenceBoundaries;
using FENLEVIA.Karvonite.PredefinedTypes;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Reflection;
using System;

namespace FENLEVIA.Karvonite.Modeling
{
    [Serializable()]
    internal class ReflectedType : IReflectedType
    {
		#region Private Member Variables

        private string assemblyName;
        private string assemblyQualifiedName;
        /// <summary>
        /// Each entry is "FullName,AssemblyName" with no space, nearest base first. A class
        /// deriving straight from Object has exactly one entry.
        /// </summary>
        private string[] baseTypes;
        private IReflectedType collectionItemType;
        /// <summary>
        /// Null on leaf instances, as are the property and interface lists, because they are filled
        /// only when leaf is false.
        /// </summary>
        private ReadOnlyCollection<IMappedField> declaredFields;
        private ReadOnlyCollection<IMappedProperty> declaredProperties;
        private IReflectedType dictionaryKeyType;
        private IReflectedType dictionaryValueType;
        private string displayName;
        /// <summary>
        /// Has the form "FullName,AssemblySimpleName", the same format used for the entries in
        /// baseTypes.
        /// </summary>
        private string friendlyName;
        private bool hasDefaultConstructor;
        private bool globalAssemblyCache;
        private ReadOnlyCollection<IReflectedType> interfaces;
        private InheritanceModifier inheritanceModifier;
        private bool isAbstract;
        private bool isArray;
        private bool isClass;
        private bool isCollection;
        private bool isDictionary;
        private bool isEnum;
        private bool isGenericType;
        private bool isInterface;
        private bool isPublic;
        private bool isPredefined;
        private bool isSealed;
        private bool isValueType;
        private string fullName;
        private string fullDisplayName;
        private string name;
        private string namespace_;
        /// <summary>
        /// Set once in Populate by a priority chain, where the first matching kind wins.
        /// </summary>
        private PersistableTypeKind persistableTypeKind;
		#endregion Private Member Variables

		#region Constructors
        /// <summary>
        /// Builds a full instance, with interfaces, declared fields and declared properties filled
        /// in.
        /// </summary>
        internal ReflectedType(Type type, Language language) : this(type, language, false)
        {
        }

        /// <summary>
        /// Always builds item, key and value types; leaf decides whether members and interfaces are
        /// read.
        /// </summary>
        internal ReflectedType(Type type, Language language, bool leaf) : this(type, language, leaf, true)
        {
        }

        /// <summary>
        /// Item, key and value types are built without item types of their own, so collection types
        /// whose items refer back to each other end there.
        /// </summary>
        private ReflectedType(Type type, Language language, bool leaf, bool itemTypes)
        {
            this.Populate(type, language, leaf, itemTypes);
        }
		#endregion Constructors

		#region IReflectedType Members
        public string AssemblyName
        {
            get
            {
                return this.assemblyName;
            }
        }

        public string AssemblyQualifiedName
        {
            get
            {
                return this.assemblyQualifiedName;
            }
        }
        
        public string[] BaseTypes
        {
            get
            {
                return this.baseTypes;
            }
        }
        
        public IReflectedType CollectionItemType
        {
            get
            {
                return this.collectionItemType;
            }
        }

        public ReadOnlyCollection<IMappedField> DeclaredFields
        {
            get
            {
                return declaredFields;
            }
        }

        public ReadOnlyCollection<IMappedProperty> DeclaredProperties
        {
            get
            {
                return declaredProperties;
            }
        }
        
        public IReflectedType DictionaryKeyType
        {
            get
            {
                return this.dictionaryKeyType;
            }
        }
        
        public IReflectedType DictionaryValueType
        {
            get
            {
                return this.dictionaryValueType;
            }
        }
        
        public string DisplayName
        {
            get
            {
                return this.displayName;
            }
        }
        
        public string FullDisplayName
        {
            get
            {
                return this.fullDisplayName;
            }
        }
        
        public string FullName
        {
            get
            {
                return this.fullName;
            }
        }

        public string FriendlyName
        {
            get
            {
                return this.friendlyName;
            }
        }
        
        /// <summary>
        /// A linear search by exact, case-sensitive Name that returns null on a leaf instance or
        /// when nothing matches.
        /// </summary>
        public IMappedField GetDeclaredField(string name)
        {
            if (this.declaredFields != null)
                foreach (IMappedField field in this.declaredFields)
                    if (field.Name == name)
                        return field;

            return null;
        }

        public IMappedProperty GetDeclaredProperty(string name)
        {
            if (this.declaredProperties != null)
                foreach (IMappedProperty property in this.declaredProperties)
                    if (property.Name == name)
                        return property;

            return null;
        }
        
        /// <summary>
        /// Matches on FullName, unlike the field and property lookups, which match on Name.
        /// </summary>
        public IReflectedType GetInterface(string name)
        {
            if (this.interfaces != null)
                foreach (IReflectedType type in this.interfaces)
                    if (type.FullName == name)
                        return type;

            return null;
        }
        
        public bool GlobalAssemblyCache
        {
            get
            {
                return this.globalAssemblyCache;
            }
        }
        
        /// <summary>
        /// Reads both member lists, which exist only on instances built with leaf false.
        /// </summary>
        public bool HasDataMembers
        {
            get
            {
                return declaredFields.Count > 0 || declaredProperties.Count > 0;
            }
        }

        public bool HasDefaultConstructor
        {
            get
            {
                return this.hasDefaultConstructor;
            }
        }

        public InheritanceModifier InheritanceModifier
        {
            get
            {
                return this.inheritanceModifier;
            }
        }

        public ReadOnlyCollection<IReflectedType> Interfaces
        {
            get
            {
                return this.interfaces;
            }
        }
        
        public bool IsAbstract
        {
            get
            {
                return this.isAbstract;
            }
        }
        
        public bool IsArray
        {
            get
            {
                return this.isArray;
            }
        }

        public bool IsClass
        {
            get
            {
                return this.isClass;
            }
        }

        public bool IsCollection
        {
            get
            {
                return this.isCollection;
            }
        }
        
        public bool IsDictionary
        {
            get
            {
                return this.isDictionary;
            }
        }
        
        public bool IsEnum
        {
            get
            {
                return this.isEnum;
            }
        }
        
        public bool IsGenericType
        {
            get
            {
                return this.isGenericType;
            }
        }
        
        public bool IsInterface
        {
            get
            {
                return this.isInterface;
            }
        }
        
        /// <summary>
        /// Copied from Type.IsPublic, so it is false for every nested type, even a nested-public
        /// one.
        /// </summary>
        public bool IsPublic
        {
            get
            {
                return this.isPublic;
            }
        }
        
        public bool IsPredefined
        {
            get
            {
                return this.isPredefined;
            }
        }
        
        public bool IsSealed
        {
            get
            {
                return this.isSealed;
            }
        }

        /// <summary>
        /// A static class is emitted as both abstract and sealed, and that combination is what is
        /// detected here.
        /// </summary>
        public bool IsStatic
        {
            get
            {
                return this.IsAbstract && this.isSealed;
            }
        }

        public bool IsValueType
        {
            get
            {
                return this.isValueType;
            }
        }
        
        public string Name
        {
            get
            {
                return this.name;
            }
        }
        
        public string Namespace
        {
            get
            {
                return this.namespace_;
            }
        }
        
        public PersistableTypeKind PersistableTypeKind
        {
            get
            {
                return this.persistableTypeKind;
            }
        }
		#endregion IReflectedType Members

		#region Private Methods
        private IReflectedType EnsureReflectedType(Type mainType, Type newType, Language language)
        {
            // If the type isn't the same as the main type of this Reflected
            // type, then return a new type instance.  If it is the same, we
            // can just return this one.  This avoids infinite looping that
            // could occur when a nested type (declared or generic) refers to
            // the containing type.
            return ((object)newType == (object)mainType) ? this : new ReflectedType(newType, language, true, false);
        }

        private void Populate(Type type, Language language, bool leaf, bool itemTypes)
        {
            if (type == null)
                throw new ArgumentNullException("type");

            // Looks up the generic interfaces by their open full names, e.g.
            // System.Collections.Generic.IDictionary`2. Type.GetInterface throws
            // AmbiguousMatchException if the type implements the same generic interface with more
            // than one set of arguments.
            Type dictionary = type.GetInterface(typeof(IDictionary<,>).FullName);
            Type collection = type.GetInterface(typeof(ICollection<>).FullName);

            this.assemblyName = type.Assembly.GetName().Name;
            this.assemblyQualifiedName = type.AssemblyQualifiedName;
            this.fullName = type.FullName;
            this.name = type.Name;
            this.namespace_ = type.Namespace;
            // Both names are fixed in the language given at construction, and a later change to
            // DisplayManager.Language does not touch them.
            this.displayName = DisplayManager.GetDisplayName(type, language, false);
            this.fullDisplayName = DisplayManager.GetDisplayName(type, language, true);
            this.globalAssemblyCache = type.Assembly.GlobalAssemblyCache;
            // Computed for every type, whereas MappedAssembly's own validity check exempts value
            // types.
            this.hasDefaultConstructor = (PersistenceModelHelper.GetDefaultConstructor(type) != null);
            this.isAbstract = type.IsAbstract;
            this.isArray = type.IsArray;
            // A dictionary also implements ICollection<KeyValuePair<,>>, so it is excluded here
            // and counted only as a dictionary; arrays are also kept apart from collections. For
            // example, List<int> is a collection, Dictionary<string,int> is a dictionary and int[]
            // is an array.
            this.isCollection = !isArray && (dictionary == null) && (collection != null);
            this.isClass = type.IsClass;
            this.isDictionary = (dictionary != null);
            this.isEnum = type.IsEnum;
            this.isGenericType = type.IsGenericType;
            this.isInterface = type.IsInterface;
            this.isPublic = type.IsPublic;
            // A generic type is never treated as predefined, whatever PredefinedType reports.
            this.isPredefined = !IsGenericType && PredefinedType.IsPredefinedType(type);
            this.isSealed = type.IsSealed;
            this.isValueType = type.IsValueType;
            this.friendlyName = string.Format("{0},{1}", FullName, AssemblyName);

            // The order sets priority. An enum is never a Structure, a dictionary is never a
            // Collection, and string[] is a Collection rather than a Class. A predefined value
            // type counts as PredefinedType rather than Structure. An interface that implements no
            // collection interface ends up as None.
            if (isEnum)
                persistableTypeKind = PersistableTypeKind.Enumeration;
            else if (isDictionary)
                persistableTypeKind = PersistableTypeKind.Dictionary;
            else if (isArray || isCollection)
                persistableTypeKind = PersistableTypeKind.Collection;
            else if (isPredefined)
                persistableTypeKind = PersistableTypeKind.PredefinedType;
            else if (isValueType)
                persistableTypeKind = PersistableTypeKind.Structure;
            else if (isClass)
                persistableTypeKind = PersistableTypeKind.Class;
            else
                persistableTypeKind = PersistableTypeKind.None;

            // With itemTypes false the switch sees None, so no item, key or value types are built.
            switch (itemTypes ? persistableTypeKind : PersistableTypeKind.None)
            {
                case PersistableTypeKind.Collection:
                    // An array is tagged Collection as well. A multi-dimensional array implements no
                    // ICollection<T>, so its element type is the item type.
                    this.collectionItemType = EnsureReflectedType(type, (collection == null) ? type.GetElementType() : collection.GetGenericArguments()[0], language);
                    break;
                case PersistableTypeKind.Dictionary:
                    // Arguments come from the IDictionary<TKey,TValue> interface rather than from
                    // the type itself, with index 0 the key and index 1 the value. A non-generic
                    // class deriving from Dictionary<string,int> therefore still gets string and
                    // int.
                    Type[] dictionaryGenericTypes = dictionary.GetGenericArguments();
                    this.dictionaryKeyType = EnsureReflectedType(type, dictionaryGenericTypes[0], language);
                    this.dictionaryValueType = EnsureReflectedType(type, dictionaryGenericTypes[1], language);
                    break;
            }

            List<string> baseTypes = new List<string>();
            // Walks up to System.Object. An interface has no BaseType and gets an empty array.
            for (Type t = type.BaseType; t != null; t = t.BaseType)
                baseTypes.Add(string.Format("{0},{1}", t.FullName, t.Assembly.GetName().Name));

            this.baseTypes = baseTypes.ToArray();
            // Leaf instances skip this step, which is what stops a member's type from expanding
            // its own members in turn.
            if (!leaf)
            {
                PopulateInterfaces(type, language);
                PopulateDeclaredFields(type, language);
                PopulateDeclaredProperties(type, language);
            }

            // Checked before the single flags because a static class has both. Value types are
            // sealed and come out as Sealed; interfaces are abstract and come out as Abstract.
            if (type.IsAbstract && type.IsSealed)
                this.inheritanceModifier = InheritanceModifier.Static;
            else if (type.IsSealed)
                this.inheritanceModifier = InheritanceModifier.Sealed;
            else if (type.IsAbstract)
                this.inheritanceModifier = InheritanceModifier.Abstract;
            else
                this.inheritanceModifier = InheritanceModifier.None;
        }

        /// <summary>
        /// Drops backing fields and lists every other declared field, including constants and
        /// fields of unsupported types, which get a tooltip saying why.
        /// </summary>
        private void PopulateDeclaredFields(Type type, Language language)
        {
            List<IMappedField> list = new List<IMappedField>();
            PersistentFieldRejectReason reason;
            string toolTip;

            foreach (FieldInfo fieldInfo in PersistenceModelHelper.GetDeclaredFields(type))
            {
                reason = PersistenceModelHelper.CanBePersistentField(fieldInfo);
                if (reason != PersistentFieldRejectReason.BackingField)
                {
                    switch (reason)
                    {
                        case PersistentFieldRejectReason.Literal:
                            toolTip = "Field is a constant and cannot be modified at runtime.";
                            break;
                        case PersistentFieldRejectReason.Unsupported:
                            toolTip = "The type of the field is not supported.";
                            break;
                        // Any other reason gets no tooltip.
                        default:
                            toolTip = null;
                            break;
                    }

                    list.Add(new MappedField(fieldInfo, language, toolTip));
                }
            }

            this.declaredFields = new ReadOnlyCollection<IMappedField>(list);
        }

        /// <summary>
        /// Leaves out explicit interface implementations and static properties entirely. Every
        /// other declared property is listed, with a tooltip for those that are not read-write or
        /// whose type is not supported.
        /// </summary>
        private void PopulateDeclaredProperties(Type type, Language language)
        {
            List<IMappedProperty> list = new List<IMappedProperty>();
            PersistentPropertyRejectReason reason;
            string toolTip;

            foreach (PropertyInfo propertyInfo in PersistenceModelHelper.GetDeclaredProperties(type))
            {
                reason = PersistenceModelHelper.CanBePersistentProperty(propertyInfo);
                // The first switch filters and the second picks the text; continue inside a switch
                // moves on to the next property.
                switch (reason)
                {
                    case PersistentPropertyRejectReason.ExplicitInterfaceMember:
                    case PersistentPropertyRejectReason.Static:
                        continue;
                }

                switch (reason)
                {
                    case PersistentPropertyRejectReason.NotReadWrite:
                        toolTip = "Property must be read-write.";
                        break;
                    case PersistentPropertyRejectReason.Unsupported:
                        toolTip = "The type of the property is not supported.";
                        break;
                    default:
                        toolTip = null;
                        break;
                }

                list.Add(new MappedProperty(propertyInfo, language, toolTip));
            }

            this.declaredProperties = new ReadOnlyCollection<IMappedProperty>(list);
        }

        /// <summary>
        /// Type.GetInterfaces returns every implemented interface, inherited ones included. Each is
        /// built as a leaf, so it lists no interfaces or members of its own.
        /// </summary>
        private void PopulateInterfaces(Type type, Language language)
        {
            List<IReflectedType> list = new List<IReflectedType>();
            foreach (Type interfaceType in type.GetInterfaces())
                list.Add(new ReflectedType(interfaceType, language, true));

            this.interfaces = new ReadOnlyCollection<IReflectedType>(list);
        }
		#endregion Private Methods
    }
}

/*
 * Takes a snapshot of a loaded assembly for the modeling view. It stores the assembly's identity
 * data and every type that passes the persistence check, wrapped as a MappedType and keyed by full
 * name. It also keeps the full names of the types that fail that check, and a sorted list of the
 * namespaces of the accepted types. All the work happens once in the constructor, through Populate
 * and then PopulateTypes; afterwards the object only hands out what it stored.
 */
using FENLEVIA.Karvonite.PersistenceBoundaries;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Collections.Generic;
using System;

namespace FENLEVIA.Karvonite.Modeling
{
    [Serializable()]
    internal sealed class MappedAssembly : IMappedAssembly
    {
        #region PrivateMemberVariables

        private AssemblyName assemblyName;
        private string fullName;
        private string imageRuntimeVersion;
        private bool isSystemAssembly;
        private ReadOnlyCollection<string> namespaces;
        private bool strongName;
        private HashSet<string> invalidTypes = new HashSet<string>();

        /// <summary>
        /// Keyed by Type.FullName, which is the same key that GetType expects.
        /// </summary>
        private Dictionary<string, MappedType> mappedTypes = new Dictionary<string, MappedType>();
        #endregion PrivateMemberVariables

        #region Constructors and Factory Methods
        internal MappedAssembly(Assembly assembly, Language language)
        {
            if (assembly == null)
                throw new ArgumentNullException("assembly");

            this.Populate(assembly, language);
        }

        /// <summary>
        /// Any reject reason other than None excludes the type; the reason itself is not kept.
        /// </summary>
        private static bool CanPopulateType(Type type)
        {
            if (PersistenceModelHelper.CanBePersistentType(type) != PersistentTypeRejectReason.None)
                return false;

            return true;
        }

        private void Populate(Assembly assembly, Language language)
        {
            // Clear out the invalid types HashSet, we'll be refilling it.
            invalidTypes.Clear();

            this.isSystemAssembly = PersistenceModelHelper.IsSystemAssembly(assembly);
            this.assemblyName = assembly.GetName();
            this.imageRuntimeVersion = assembly.ImageRuntimeVersion;
            this.fullName = assembly.FullName;
            // A strong-named assembly carries a public key and an unsigned one gives an empty
            // array, hence the length test.
            this.strongName = (assemblyName.GetPublicKey().Length > 0);

            this.PopulateTypes(assembly, language);
        }

        private void PopulateTypes(Assembly assembly, Language language)
        {
            HashSet<string> namespacesSet = new HashSet<string>();
            // GetTypes lists every type in the assembly, nested ones included. If any of them
            // cannot be loaded, it throws ReflectionTypeLoadException out of the constructor.
            foreach (Type type in assembly.GetTypes())
            {
                if (CanPopulateType(type))
                {
                    // A reference type without a default constructor is still mapped, but it gets
                    // a tooltip explaining the problem; value types always count as valid.
                    bool isValid = type.IsValueType || PersistenceModelHelper.GetDefaultConstructor(type) != null;
                    string toolTip = (isValid ? null : "No default constructor");
                    this.mappedTypes.Add(type.FullName, new MappedType(type, language, toolTip));
                    // A type in the global namespace adds null here, and string.Compare sorts null
                    // before every other name.
                    if (!namespacesSet.Contains(type.Namespace))
                        namespacesSet.Add(type.Namespace);
                }
                else
                {
                    // Add the type name to the invalid types list.
                    this.invalidTypes.Add(type.FullName);
                }
            }

            List<string> namespaceList = new List<string>(namespacesSet);
            // string.Compare uses the current culture, so the order is culture-sensitive rather
            // than ordinal.
            namespaceList.Sort(delegate(string x, string y)
            {
                return string.Compare(x, y);
            });

            this.namespaces = new ReadOnlyCollection<string>(namespaceList);
        }
        #endregion Constructors and Factory Methods

        #region IMappedAssembly Members
        public AssemblyName AssemblyName
        {
            get
            {
                return this.assemblyName;
            }
        }
        
        public string FullName
        {
            get
            {
                return this.fullName;
            }
        }
        
        /// <summary>
        /// Returns null rather than throwing for a name that was rejected or never present;
        /// InvalidTypes tells these two cases apart.
        /// </summary>
        public IMappedType GetType(string name)
        {
            if (name == null)
                throw new ArgumentNullException("name");

            MappedType type;
            this.mappedTypes.TryGetValue(name, out type);
            return type;
        }
        
        public string ImageRuntimeVersion
        {
            get
            {
                return this.imageRuntimeVersion;
            }
        }
        
        public HashSet<string> InvalidTypes
        {
            get
            {
                return this.invalidTypes;
            }
        }
        
        public bool IsSystemAssembly
        {
            get
            {
                return this.isSystemAssembly;
            }
        }
        
        public ReadOnlyCollection<string> Namespaces
        {
            get
            {
                return this.namespaces;
            }
        }
        
        public IEnumerable<IMappedType> Types
        {
            get
            {
                // Iterates the dictionary's values lazily, in dictionary order, not sorted by
                // name.
                foreach (IMappedType t in this.mappedTypes.Values)
                    yield return t;
            }
        }
        
        public bool StrongName
        {
            get
            {
                return this.strongName;
            }
        }
		#endregion IMappedAssembly Members

    }
}

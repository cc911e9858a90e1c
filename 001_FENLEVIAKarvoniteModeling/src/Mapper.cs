/*
 * Loads an assembly file in the reflection-only context, records each assembly it references and
 * whether that assembly could be found, and builds a MappedAssembly from it. Load first resets all
 * state, then puts the file's own folder ahead of the given search folders. It loads the main file
 * and tries each reference by its full name. While types are being read, the runtime calls the
 * resolve handler for dependencies it cannot find. The handler probes the search folders for
 * Name.dll, falls back to a load by full name, and writes the outcome into the shared references
 * dictionary.
 */
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System;

namespace FENLEVIA.Karvonite.Modeling
{
    public sealed class Mapper : MarshalByRefObject
    {
        #region Private Member Variables

        private bool couldLoadMainAssembly;
		private IMappedAssembly mappedAssembly;
        private List<string> pathList;
        /// <summary>
        /// Keyed by full assembly name. Both Load and the resolve handler add entries here, and
        /// Load keeps only the first entry for a repeated name.
        /// </summary>
        private Dictionary<string, AssemblyReference> references = new Dictionary<string, AssemblyReference>();

        #endregion Private Member Variables

		#region Constructors
        public Mapper()
        {
            // The handler is attached to the current AppDomain, so it runs for every
            // reflection-only resolve in that domain.
            AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve += new ResolveEventHandler(this.ReflectionOnlyAssemblyResolveHandler);
        }
		#endregion Constructors

		#region Private Methods
        private Assembly ReflectionOnlyAssemblyResolveHandler(object sender, ResolveEventArgs e)
        {
            AssemblyName assemblyName = new AssemblyName(e.Name);
            Assembly targetAssembly = null;
            Exception exception;

            string assemblyPath = null;
            AssemblyReference assemblyReference;
            // Reuses the entry that Load may already have made for this name, so a reference that
            // failed to load there gets its Path and Assembly filled in here.
            if (!references.TryGetValue(assemblyName.FullName, out assemblyReference))
            {
                assemblyReference = new AssemblyReference(assemblyName);
                references.Add(assemblyName.FullName, assemblyReference);
            }
            
            // The main file's folder is searched first, then the caller's folders, and the first
            // Name.dll that loads wins. Only the .dll extension is probed.
            foreach (string path in pathList)
            {
                string assemblyFile = Path.Combine(path, assemblyName.Name + ".dll");
                targetAssembly = ReflectionOnlyLoadFrom(assemblyFile, out exception);
                if (targetAssembly != null)
                {
                    assemblyPath = path;
                    break;
                }
            }

            if (targetAssembly == null)
                targetAssembly = ReflectionOnlyLoad(assemblyName, out exception);

            if (targetAssembly == null)
            {
                assemblyReference.Path = null;
            }
            else
            {
                // A load by full name leaves assemblyPath null and shows the placeholder text. A
                // probed hit stores the folder, whereas Load stores the file location.
                assemblyReference.Path = (assemblyPath == null) ? "(Global Assembly Cache)" : assemblyPath;
                assemblyReference.Assembly = targetAssembly;
            }

            return targetAssembly;
        }

        /// <summary>
        /// Turns any load failure into a null result and hands the exception back through the out
        /// parameter.
        /// </summary>
        private static Assembly ReflectionOnlyLoad(AssemblyName assemblyName, out Exception exception)
        {
            exception = null;
            try
            {
                return Assembly.ReflectionOnlyLoad(assemblyName.FullName);
            }
            catch (Exception ex)
            {
                exception = ex;
                return null;
            }
        }

        private static Assembly ReflectionOnlyLoadFrom(string assemblyFile, out Exception exception)
        {
            exception = null;
            try
            {
                return Assembly.ReflectionOnlyLoadFrom(assemblyFile);
            }
            catch (Exception ex)
            {
                exception = ex;
                return null;
            }
        }
		#endregion Private Methods

		#region Public Members
        
        public bool CouldLoadMainAssembly
        {
            get
            {
                return couldLoadMainAssembly;
            }
        }
        
        public void Load(string assemblyFile, Language language, IEnumerable<string> paths)
        {
            // Everything is reset first, so a failed call leaves no data from an earlier load.
            this.couldLoadMainAssembly = false;
			this.mappedAssembly = null;
            this.references.Clear();

            try
            {
                this.pathList = new List<string>(paths);
                // The main file's folder goes first, so dependencies sitting next to it are found
                // before those in other folders.
                this.pathList.Insert(0, Path.GetDirectoryName(assemblyFile));

                // This throws if the file cannot be loaded; the catch then leaves MappedAssembly
                // null and CouldLoadMainAssembly false.
                Assembly assembly = Assembly.ReflectionOnlyLoadFrom(assemblyFile);
                AssemblyName[] referenceNames = assembly.GetReferencedAssemblies();

                foreach (AssemblyName referenceName in referenceNames)
                {
                    Assembly referencedAssembly = null;
                    Exception exception;

                    // References that fail to load here are still recorded, without a path, and
                    // the resolve handler may complete them later.
                    referencedAssembly = ReflectionOnlyLoad(referenceName, out exception);

                    if (!this.references.ContainsKey(referenceName.FullName))
                    {
                        AssemblyReference reference = new AssemblyReference(referenceName);

                        if (referencedAssembly != null)
                        {
                            reference.Assembly = referencedAssembly;
                            // Here Path is the full file location of the loaded assembly.
                            reference.Path = referencedAssembly.Location;
                        }

                        this.references.Add(referenceName.FullName, reference);
                    }
                }

                this.couldLoadMainAssembly = (assembly != null);

                // Make the mapped assembly from the reflected types.
                if (!this.couldLoadMainAssembly)
                    return;
                this.mappedAssembly = new MappedAssembly(assembly, language);
            }
            catch
            {
                this.mappedAssembly = null;
            }
        }
        
        public IMappedAssembly MappedAssembly
        {
            get
            {
                return this.mappedAssembly;
            }
        }
        
        public IEnumerable<AssemblyReference> References
        {
            get
            {
                // This is a live view of the dictionary's values, and the next Load clears it.
                return this.references.Values;
            }
        }
		#endregion Public Members
    }
}

/*
 * Describes one referenced assembly for display in a property grid. The AssemblyName passed to the
 * constructor supplies Name, Culture and Version. Setting the internal Assembly property copies
 * the file version and runtime version out of the loaded assembly. Path is set separately and
 * alone decides Resolved, so a reference can count as resolved while its version strings are still
 * empty. Only the name, path and cached strings are serialized; the loaded Assembly is not.
 */
using System.Diagnostics;
using System.Reflection;
using System.ComponentModel;
using System;

namespace FENLEVIA.Karvonite.Modeling
{
    [Serializable()]
    public sealed class AssemblyReference
    {
        /// <summary>
        /// These two category names group the properties under two headings in a property browser,
        /// through the Category attribute.
        /// </summary>
        private const string AssemblyPropertiesCategory = "Assembly Properties";
        private const string AssemblyStatusCategory = "Assembly Status";

        /// <summary>
        /// Kept out of serialization, so after deserialization this field is null and only the
        /// cached version strings below remain.
        /// </summary>
        [NonSerialized]
        private Assembly assembly;
        private AssemblyName assemblyName;
        private string path;

        /// <summary>
        /// These start empty rather than null, so a browser shows a blank value until an assembly
        /// is set.
        /// </summary>
        private string fileVersion = String.Empty;
        private string runtimeVersion = String.Empty;

        public AssemblyReference(AssemblyName assemblyName)
        {
            this.assemblyName = assemblyName;
        }

        internal Assembly Assembly
        {
            get
            {
                return assembly;
            }
            set
            {
                this.assembly = value;
                if (this.assembly != null)
                {
                    // Reads the version resource from the assembly's file on disk, found through
                    // Location; for a reflection-only load, Location is the path the assembly was
                    // loaded from.
                    FileVersionInfo info = FileVersionInfo.GetVersionInfo(this.assembly.Location);
                    this.fileVersion = info.FileVersion;
                    this.runtimeVersion = this.assembly.ImageRuntimeVersion;
                }
                else
                {
                    // Clearing the assembly also clears both cached strings, so they never
                    // describe an assembly that is no longer held.
                    fileVersion = String.Empty;
                    runtimeVersion = String.Empty;
                }
            }
        }
        [Browsable(false), Category(AssemblyPropertiesCategory)]
        public AssemblyName AssemblyName
        {
            get
            {
                return assemblyName;
            }
        }
        
        [Category(AssemblyPropertiesCategory)]
        [Description("The value of the Culture field from the assembly metadata.")]
        public string Culture
        {
            get
            {
                // A culture-neutral assembly has the invariant culture, whose Name is an empty
                // string.
                return assemblyName.CultureInfo.Name;
            }
        }

        [Category(AssemblyPropertiesCategory)]
        [DisplayName("File Version")]
        [Description("File version of reference.")]
        public string FileVersion
        {
            get
            {
                return this.fileVersion;
            }
        }

        [Category(AssemblyPropertiesCategory)]
        [ParenthesizePropertyName(true)]
        [Description("Display name of the reference.")]
        public string Name
        {
            get
            {
                return this.assemblyName.Name;
            }
        }

        [Category(AssemblyPropertiesCategory)]
        [Description("Location of the file being referenced.")]
        [ReadOnly(true)]
        public string Path
        {
            get
            {
                return path;
            }
            internal set
            {
                this.path = value;
            }
        }

        [Category(AssemblyStatusCategory)]
        [Description("Indicates if the reference has resolved to a path.")]
        [ReadOnly(true)]
        public bool Resolved
        {
            get
            {
                // Depends only on Path. Mapper sets a placeholder path for an assembly loaded by
                // full name, so such an assembly counts as resolved as well.
                return (this.path != null);
            }
        }

        [Category(AssemblyPropertiesCategory)]
        [DisplayName("Runtime Version")]
        [Description("Version of the .NET runtime this assembly was compiled against.")]
        public string RuntimeVersion
        {
            get
            {
                return this.runtimeVersion;
            }
        }

        [Category(AssemblyPropertiesCategory)]
        [Description("Version of reference.")]
        public string Version
        {
            get
            {
                return this.assemblyName.Version.ToString();
            }
        }
    }
}

/*
 * Formats the names of types and members as C# or Visual Basic text, and declares the read-only
 * views through which the rest of the program sees a mapped assembly, its types, and their fields
 * and properties. DisplayManager keeps one static Language setting shared by every caller. Its
 * public helpers read that setting, while its internal helpers take the language as an argument.
 * Objects built under one language therefore keep their names even if the setting later changes.
 * MappedField and MappedProperty fix their modifier text through GetAccessModifierDisplayName when
 * constructed, and ReflectedType caches names built by GetDisplayName(Type, ...).
 */
using System.Collections.ObjectModel;
using System.Reflection;
using System.Collections.Generic;

namespace FENLEVIA.Karvonite.Modeling
{
    public static class DisplayManager
    {
        /// <summary>
        /// The value is static, so it is shared across the AppDomain, and a change affects every
        /// later call of the public formatting methods.
        /// </summary>
        private static Language language = Language.CSharp;

        /// <summary>
        /// The language that names, types and modifiers are shown in.
        /// </summary>
        public static Language Language
        {
            get
            {
                return language;
            }
            set
            {
                language = value;
            }
        }

        /// <summary>
        /// Formats a field using the field's declared type; the private overload below shows the
        /// available formats.
        /// </summary>
        public static string GetDisplayName(MemberDisplayFormat format, IMappedField field)
        {
            return GetDisplayName(format, field, field.FieldType);
        }

        public static string GetDisplayName(MemberDisplayFormat format, IMappedProperty property)
        {
            return GetDisplayName(format, property, property.PropertyType);
        }

        /// <summary>
        /// Example for an Int32 field count: Name gives "count", NameAndType "count : Int32" and
        /// FullSignature "Private Int32 count" (Visual Basic: "Private count As Int32").
        /// </summary>
        private static string GetDisplayName(MemberDisplayFormat format, IMappedDataMember member, IReflectedType type)
        {
            if (format == MemberDisplayFormat.Name)
                return member.Name;

            if (format == MemberDisplayFormat.NameAndType)
                return member.Name + " : " + type.DisplayName;

            // Any format other than Name and NameAndType falls through to the full signature.
            if (language == Language.VisualBasic)
                return member.AccessModifier + " " + member.Name + " As " + type.DisplayName;

            // The modifier text was fixed in the language the member was built with; only the word
            // order here follows the current setting.
            return member.AccessModifier + " " + type.DisplayName + " " + member.Name;
        }

        /// <summary>
        /// Only Abstract and Sealed get Visual Basic keywords. Every other value, in either
        /// language, is its enum name, e.g. Static stays "Static".
        /// </summary>
        public static string GetInheritanceModifier(InheritanceModifier modifier)
        {
            if (language == Language.VisualBasic)
            {
                if (modifier == InheritanceModifier.Abstract)
                    return "MustInherit";

                if (modifier == InheritanceModifier.Sealed)
                    return "NotInheritable";
            }

            return modifier.ToString();
        }

        /// <summary>
        /// Visual Basic uses Friend for Internal; other values keep their enum names, e.g.
        /// "Public".
        /// </summary>
        public static string GetTypeVisibility(TypeVisibility visibility)
        {
            if (language == Language.VisualBasic && visibility == TypeVisibility.Internal)
                return "Friend";

            return visibility.ToString();
        }

        /// <summary>
        /// Any language other than CSharp gets Visual Basic syntax here and in the open token
        /// below.
        /// </summary>
        private static string GetTypeArgumentClosedToken(Language language)
        {
            if (language == Language.CSharp)
                return ">";
            else
                return ")";
        }

        private static string GetTypeArgumentOpenToken(Language language)
        {
            if (language == Language.CSharp)
                return "<";
            else
                return "(Of ";
        }

        /// <summary>
        /// In Visual Basic, Internal becomes "Friend" and ProtectedInternal becomes "Protected
        /// Friend"; every other value is its enum name.
        /// </summary>
        internal static string GetAccessModifierDisplayName(MemberVisibility visibility, Language language)
        {
            if (language == Language.VisualBasic)
            {
                if (visibility == MemberVisibility.Internal)
                    return "Friend";

                if (visibility == MemberVisibility.ProtectedInternal)
                    return "Protected Friend";
            }

            return visibility.ToString();
        }

        /// <summary>
        /// Builds the name recursively through the type arguments. For Dictionary&lt;string,
        /// int[]&gt; in Visual Basic without the full name: the name "Dictionary`2" is cut to
        /// "Dictionary", String gives "String", and Int32[] gives "Int32()", so the result is
        /// "Dictionary(Of String, Int32())".
        /// </summary>
        internal static string GetDisplayName(System.Type type, Language language, bool fullName)
        {
            string displayName = type.Name;
            if (fullName)
                displayName = type.Namespace + "." + displayName;

            // An array's rank suffix is part of its Name, so this replacement turns Int32[] into
            // Int32().
            if (language == Language.VisualBasic)
                displayName = displayName.Replace("[]", "()");

            if (!type.IsGenericType)
                return displayName;

            // Remove the typical ` and the number of type arguments. A type nested in a generic type
            // may have none.
            int tick = displayName.IndexOf('`');
            if (tick >= 0)
                displayName = displayName.Substring(0, tick);

            // Get token for type arguments.
            string open = GetTypeArgumentOpenToken(language);
            string closed = GetTypeArgumentClosedToken(language);

            // Each argument is formatted with the same language and fullName settings, so with
            // fullName true every argument is namespace-qualified too.
            string[] args = new string[type.GetGenericArguments().Length];
            int i = 0;
            foreach (System.Type subtype in type.GetGenericArguments())
            {
                args[i] = GetDisplayName(subtype, language, fullName);
                ++i;
            }

            // Join display names with comma-space separator
            return displayName + open + string.Join(", ", args) + closed;
        }
    }

    /// <summary>
    /// A read-only summary of one scanned assembly. InvalidTypes holds the full names of the types
    /// the scan turned away. GetType looks a type up by its full name.
    /// </summary>
    public interface IMappedAssembly
    {
        AssemblyName AssemblyName { get; }

        string FullName { get; }

        HashSet<string> InvalidTypes { get; }

        IMappedType GetType(string name);

        string ImageRuntimeVersion { get; }

        bool IsSystemAssembly { get; }

        ReadOnlyCollection<string> Namespaces { get; }

        bool StrongName { get; }

        IEnumerable<IMappedType> Types { get; }
    }

    /// <summary>
    /// The shape shared by fields and properties, so DisplayManager can format both the same way.
    /// AccessModifier is language-specific text; MemberVisibility is the language-neutral value.
    /// </summary>
    public interface IMappedDataMember
    {
        string AccessModifier { get; }

        MemberVisibility MemberVisibility { get; }

        string Name { get; }

        string ToolTip { get; }
	}

    public interface IMappedField : IMappedDataMember
    {
        IReflectedType FieldType { get; }

        bool IsLiteral { get; }
	}

    /// <summary>
    /// Accessors is a label; MappedProperty fills it with Read-only, Write-only or Read-Write.
    /// </summary>
    public interface IMappedProperty : IMappedDataMember
    {
        string Accessors { get; }

        bool CanRead { get; }

        bool CanWrite { get; }

        IReflectedType PropertyType { get; }
	}

    /// <summary>
    /// Adds what only a scanned top-level type carries: its base type, its visibility and a
    /// tooltip.
    /// </summary>
    public interface IMappedType : IReflectedType
    {
        IReflectedType BaseType { get; }

        TypeVisibility TypeVisibility { get; }

        string ToolTip { get; }
	}
}

/*
 * Captures one field of a mapped type as plain data: its visibility, the matching modifier text in
 * the chosen language, a leaf ReflectedType for its type, whether it is a constant, its name and
 * an optional tooltip. Everything is read from the FieldInfo in the constructor, so a later change
 * to DisplayManager.Language does not alter it.
 */
using System.Reflection;
using System;

namespace FENLEVIA.Karvonite.Modeling
{
    [Serializable()]
    internal sealed class MappedField : IMappedField
    {
        #region Private Member Variables

		private string accessModifier;
        private IReflectedType fieldType;
        private bool isLiteral;
        private MemberVisibility memberVisibility;
        private string name;
        private string toolTipText;

		#endregion Private Member Variables

		#region Construction
        internal MappedField(FieldInfo fieldInfo, Language language, string toolTipText)
        {
            // Visibility must be set first, because the modifier text on the next line is derived
            // from it.
            this.memberVisibility = GetMemberVisibility(fieldInfo);
            this.accessModifier = DisplayManager.GetAccessModifierDisplayName(memberVisibility, language);
            // A leaf ReflectedType lists no interfaces, fields or properties of its own, so a
            // field whose type refers back to its owner does not make construction recurse.
            this.fieldType = new ReflectedType(fieldInfo.FieldType, language, true);
            this.isLiteral = fieldInfo.IsLiteral;
            this.name = fieldInfo.Name;
            // Null means there is nothing to report. ReflectedType passes text for constants and
            // for fields of unsupported types.
            this.toolTipText = toolTipText;
        }
        
        /// <summary>
        /// Same precedence as in MappedProperty: family first, then family-and-assembly and
        /// family-or-assembly (protected internal), both shown as ProtectedInternal.
        /// </summary>
        private MemberVisibility GetMemberVisibility(FieldInfo fieldInfo)
        {
            if (fieldInfo.IsFamily)
            {
                return MemberVisibility.Protected;
            }

            if (fieldInfo.IsFamilyAndAssembly || fieldInfo.IsFamilyOrAssembly)
            {
                return MemberVisibility.ProtectedInternal;
            }

            if (fieldInfo.IsPrivate)
            {
                return MemberVisibility.Private;
            }

            if (fieldInfo.IsAssembly)
            {
                return MemberVisibility.Internal;
            }

            // Reached only when none of the checked flags matched, which leaves a public field.
            return MemberVisibility.Public;
        }
		#endregion Construction

		#region Public Members
        #region IMappedField Members
        public string AccessModifier
        {
            get
            {
                return this.accessModifier;
            }
        }
        
        public IReflectedType FieldType
        {
            get
            {
                return this.fieldType;
            }
        }
        
        public bool IsLiteral
        {
            get
            {
                return this.isLiteral;
            }
        }
        
        public MemberVisibility MemberVisibility
        {
            get
            {
                return this.memberVisibility;
            }
        }
        
        public string Name
        {
            get
            {
                return this.name;
            }
        }
        
        public string ToolTip
        {
            get
            {
                return this.toolTipText;
            }
        }
		#endregion IMappedField Members
		#endregion Public Members
	}
}

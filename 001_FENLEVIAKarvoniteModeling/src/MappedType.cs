/*
 * Extends a full, non-leaf ReflectedType with what the assembly view shows for a top-level type:
 * public or internal visibility, a leaf view of its direct base type, and a tooltip.
 * MappedAssembly creates one of these for each accepted type.
 */
using System;

namespace FENLEVIA.Karvonite.Modeling
{
    [Serializable()]
    internal sealed class MappedType : ReflectedType, IMappedType
    {
        private IReflectedType baseType;
        private string toolTipText;
        private TypeVisibility typeVisibility;

        internal MappedType(Type type, Language language, string toolTipText)
            : base(type, language)
        {
            // Type.IsPublic is false for nested types, so a nested type is shown as Internal even
            // when it is nested-public.
            this.typeVisibility = (type.IsPublic) ? TypeVisibility.Public : TypeVisibility.Internal;
            // BaseType is null for interfaces and for System.Object, and baseType then stays null.
            if (type.BaseType != null)
                this.baseType = new ReflectedType(type.BaseType, language, true);
            this.toolTipText = toolTipText;
        }

        #region IMappedType Members
        
        public IReflectedType BaseType
        {
            get
            {
                return this.baseType;
            }
        }
        
        public string ToolTip
        {
            get
            {
                return this.toolTipText;
            }
        }
        
        public TypeVisibility TypeVisibility
        {
            get
            {
                return this.typeVisibility;
            }
        }
		#endregion IMappedType Members
	}
}

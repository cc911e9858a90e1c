/*
 * Captures one property of a mapped type: whether it can be read and written, its name, a leaf
 * ReflectedType for its type, an accessor label, and a single visibility chosen from its get and
 * set methods. Populate does all the work in the constructor. GetAccessModifier turns each
 * accessor's method flags into a MemberVisibility. For a read-write property, the larger of the
 * two enum values decides both the visibility and the modifier text.
 */
using System.Reflection;
using System;

namespace FENLEVIA.Karvonite.Modeling
{
    [Serializable()]
    internal sealed class MappedProperty : IMappedProperty
    {
        private string accessModifier;
        /// <summary>
        /// Stays empty until Populate picks one of the three labels.
        /// </summary>
        private string accessors = String.Empty;
        private bool canRead;
        private bool canWrite;
        private string displayName = String.Empty;
        private MemberVisibility memberVisibility;
        private string name;
        private IReflectedType propertyType;
        private string toolTipText;

        internal MappedProperty(PropertyInfo propertyInfo, Language language, string toolTipText)
        {
            this.toolTipText = toolTipText;
            this.Populate(propertyInfo, language);
        }
        
        /// <summary>
        /// An IsFamilyAndAssembly or IsFamilyOrAssembly accessor is shown as ProtectedInternal.
        /// Checking order decides the label when flags overlap.
        /// </summary>
        private MemberVisibility GetAccessModifier(MethodBase method)
        {
            if (method.IsFamily)
            {
                return MemberVisibility.Protected;
            }

            if (method.IsFamilyAndAssembly || method.IsFamilyOrAssembly)
            {
                return MemberVisibility.ProtectedInternal;
            }

            if (method.IsPrivate)
            {
                return MemberVisibility.Private;
            }

            if (method.IsAssembly)
            {
                return MemberVisibility.Internal;
            }

            return MemberVisibility.Public;
        }

        private void Populate(PropertyInfo propertyInfo, Language language)
        {
            this.canRead = propertyInfo.CanRead;
            this.canWrite = propertyInfo.CanWrite;
            this.name = propertyInfo.Name;
            this.propertyType = new ReflectedType(propertyInfo.PropertyType, language, true);

            // These tests use the values just copied from propertyInfo through this object's own
            // properties.
            if (CanRead && !CanWrite)
            {
                this.accessors = "Read-only";
                // GetGetMethod(true) returns a non-public getter as well, so a private getter is
                // still found and rated.
                MemberVisibility getter = GetAccessModifier(propertyInfo.GetGetMethod(true));
                this.accessModifier = DisplayManager.GetAccessModifierDisplayName(getter, language);
                this.memberVisibility = getter;
            }
            else if(!CanRead && CanWrite)
            {
                this.accessors = "Write-only";
                // GetSetMethod(true) returns a non-public setter as well, e.g. a private set.
                MemberVisibility setter = GetAccessModifier(propertyInfo.GetSetMethod(true));
                this.accessModifier = DisplayManager.GetAccessModifierDisplayName(setter, language);
                this.memberVisibility = setter;
            }
            else
            {
                // Both accessors are rated here, and one of them supplies the visibility for the
                // whole property.
                this.accessors = "Read-Write";
                MemberVisibility getter = GetAccessModifier(propertyInfo.GetGetMethod(true));
                MemberVisibility setter = GetAccessModifier(propertyInfo.GetSetMethod(true));
                // This compares the underlying values of MemberVisibility, so the enum's
                // declaration order decides which accessor wins; on a tie the getter is kept.
                if (getter >= setter)
                {
                    this.accessModifier = DisplayManager.GetAccessModifierDisplayName(getter, language);
                    this.memberVisibility = getter;
                }
                else
                {
                    this.accessModifier = DisplayManager.GetAccessModifierDisplayName(setter, language);
                    this.memberVisibility = setter;
                }
            }
        }
        #region IMappedProperty Members

        public string AccessModifier
        {
            get
            {
                return this.accessModifier;
            }
        }
        
        public string Accessors
        {
            get
            {
                return this.accessors;
            }
        }
        
        public bool CanRead
        {
            get
            {
                return canRead;
            }
        }
        
        public bool CanWrite
        {
            get
            {
                return this.canWrite;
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
        
        public IReflectedType PropertyType
        {
            get
            {
                return this.propertyType;
            }
        }
        
        public string ToolTip
        {
            get
            {
                return this.toolTipText;
            }
        }
		#endregion IMappedProperty Members
	}
}

/*
 * Describes one persistable runtime type from its element in a persistence model document. The
 * constructor resolves the type named in the Type attribute and rejects it when it is not found or
 * not supported. It then lets the subclass initialise itself and builds the declared field and
 * property collections from the Fields and Properties child elements. Subclasses supply member
 * lookup by id, the full member list and instance creation, which the object reader relies on when
 * filling objects.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace FENLEVIA.Karvonite.PersistenceBoundaries
{
    /// <summary>
    /// Provides information about a type of the persistence layer of a KAP.
    /// </summary>
    public abstract class PersistentType : PersistenceModelMember
    {
        private PersistentFieldCollection declaredFields;
        private PersistentPropertyCollection declaredProperties;
        private Type persistableType;

        /// <summary>
        /// Called from the base constructor, so it runs before the subclass constructor's own body.
        /// </summary>
        internal abstract void InitializeType(XmlNode typeNode);
        internal abstract ReadOnlyCollection<PersistentDataMember> AllMembers { get; }
        internal abstract object CreateInstance();
        internal abstract PersistentDataMember GetMember(int id);

        internal PersistentType(PersistenceModel persistenceModel, XmlNode typeNode)
            : base(persistenceModel, typeNode)
        {
            string typeName = typeNode.Attributes["Type"].Value;
            // Type.GetType returns null rather than throwing for an unknown name; a name without
            // an assembly is found only in the executing assembly or mscorlib.
            this.persistableType = Type.GetType(typeName);
            if (this.persistableType == null)
            {
                throw new PersistenceModelException(string.Format(CultureInfo.InvariantCulture, "The type '{0}' could not be found. Check the persistence model.", typeName));
            }
            if (PersistenceModelHelper.CanBePersistentType(this.persistableType) != PersistentTypeRejectReason.None)
            {
                throw new PersistenceModelException(string.Format(CultureInfo.InvariantCulture, "The type '{0}' is not supported. Check the persistence model.", typeName));
            }
            this.InitializeType(typeNode);
            // Both child elements must be present: a missing one gives a null node, and reading
            // its ChildNodes throws.
            this.PopulateDeclaredFields(typeNode["Fields"]);
            this.PopulateDeclaredProperties(typeNode["Properties"]);
        }

        private void PopulateDeclaredFields(XmlNode fieldNodes)
        {
            List<PersistentField> items = new List<PersistentField>();
            PersistentField item;
            // Every child element becomes a field, in document order.
            foreach (XmlNode fn in fieldNodes.ChildNodes)
            {
                item = new PersistentField(this, fn);
                items.Add(item);
            }
            this.declaredFields = new PersistentFieldCollection(items);
        }

        private void PopulateDeclaredProperties(XmlNode propertyNodes)
        {
            List<PersistentProperty> items = new List<PersistentProperty>();
            PersistentProperty item;
            foreach (XmlNode pn in propertyNodes.ChildNodes)
            {
                item = new PersistentProperty(this, pn);
                items.Add(item);
            }
            // Built once here; the public getters return these same instances.
            this.declaredProperties = new PersistentPropertyCollection(items);
        }

        /// <summary>
        /// Gets the collection of the declared persistent fields belonging to the type.
        /// </summary>
        public PersistentFieldCollection DeclaredFields
        {
            get { return this.declaredFields; }
        }

        /// <summary>
        /// Gets the collection of the declared persistent properties belonging to the type.
        /// </summary>
        public PersistentPropertyCollection DeclaredProperties
        {
            get { return this.declaredProperties; }
        }

        /// <summary>
        /// Gets a type object representing the type.
        /// </summary>
        public Type PersistableType
        {
            get { return this.persistableType; }
        }
    }

    /// <summary>
    /// Represents a collection of persistent properties.
    /// </summary>
    public sealed class PersistentPropertyCollection : PersistenceModelMemberCollection<PersistentProperty>
    {
        internal PersistentPropertyCollection(IList<PersistentProperty> list)
            : base(list)
        {
        }
    }
}

/*
 * Describes the item, key or value type of a collection member, taking the first match among
 * predefined type, enumeration, class and structure, in that order. Only predefined types, classes
 * and structures receive a type id. Enumerations keep id 0 and no persistent type, and
 * PredefinedType is null for every kind but the first.
 */
using System;

namespace FENLEVIA.Karvonite.PersistenceBoundaries
{
    internal sealed class CollectionItemInfo
    {
        internal readonly PersistableTypeKind PersistableTypeKind;
        internal readonly PersistentType PersistentType;
        internal readonly int PersistableTypeId;
        internal readonly PredefinedTypes.PredefinedType PredefinedType;
        internal readonly Type Type;

        internal CollectionItemInfo(PersistenceModel model, Type type)
        {
            this.Type = type;
            this.PredefinedType = PredefinedTypes.PredefinedType.GetPredefinedType(type);
            if (this.PredefinedType == null)
            {
                if (type.IsEnum)
                {
                    this.PersistableTypeKind = PersistableTypeKind.Enumeration;
                }
                else if (type.IsClass)
                {
                    // The model supplies both the persistent type and its id for classes;
                    // structures below work the same way.
                    this.PersistentType = model.CheckPersistentClass(type, out this.PersistableTypeId);
                    this.PersistableTypeKind = PersistableTypeKind.Class;
                }
                else
                {
                    this.PersistentType = model.CheckPersistentStructure(type, out this.PersistableTypeId);
                    this.PersistableTypeKind = PersistableTypeKind.Structure;
                }
            }
            else
            {
                this.PersistableTypeId = this.PredefinedType.Id;
                this.PersistableTypeKind = PersistableTypeKind.PredefinedType;
            }
        }
    }
}

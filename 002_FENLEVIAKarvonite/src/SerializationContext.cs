/*
 * Bundles what reading one object needs: the slot processor for identity lookups, the identity,
 * the instance being filled and its persistent type. Top-level reads take these from an object
 * slot. Nested structures use identity 0, which makes ReadObject consume their end tag.
 */
using FENLEVIA.Karvonite.PersistenceBoundaries;

namespace FENLEVIA.Karvonite
{
    internal sealed class SerializationContext
    {
        internal readonly int ObjectIdentity;
        internal readonly object Instance;
        internal readonly PersistentType PersistentType;
        internal readonly SlotProcessor SlotProcessor;
        internal SerializationContext(ObjectSlot slot)
            : this(slot.SlotProcessor, slot.Identity, slot.Instance, slot.PersistentClass)
        {
        }

        internal SerializationContext(SlotProcessor slotProcessor, int objectIdentity, object instance, PersistentType persistentType)
        {
            this.SlotProcessor = slotProcessor;
            this.ObjectIdentity = objectIdentity;
            this.Instance = instance;
            this.PersistentType = persistentType;
        }
    }
}

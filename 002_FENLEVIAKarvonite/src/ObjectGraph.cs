/*
 * Collects every object reachable from a root instance whose runtime type the model knows as a
 * persistent class, and records for each its class and the object it was first reached from. The
 * constructor starts a depth-first walk, and Scan recurses through class-typed members, lists of
 * class items and dictionaries with class keys or values. The map is keyed by the instances
 * themselves, so objects are told apart by their Equals and GetHashCode, and two distinct objects
 * that compare equal yield one node. Nodes exposes the result once construction ends.
 */
using System.Collections.Generic;
using System.Collections;
using FENLEVIA.Karvonite.PersistenceBoundaries;

namespace FENLEVIA.Karvonite
{
    internal sealed class ObjectGraph
    {
        /// <summary>
        /// One node per recorded instance; the key test on this map is also what stops the walk
        /// from revisiting objects.
        /// </summary>
        private readonly Dictionary<object, ObjectGraphNode> nodes = new Dictionary<object, ObjectGraphNode>();

        internal ObjectGraph(PersistenceModel model, object instance)
        {
            // The root gets a null parent; a null or non-persistent root leaves the graph empty.
            Scan(model, instance, null);
        }

        private void Scan(PersistenceModel model, object instance, object parent)
        {
            // Stops at null items, cycles and shared references: an instance already seen is never
            // scanned again, so its first parent is kept.
            if (instance == null || nodes.ContainsKey(instance))
            {
                return;
            }
            // An object with no persistent class in the model is neither recorded nor walked into,
            // so objects reachable only through it are not found.
            PersistentClass persistentClass = model.Classes.Find(instance.GetType());
            if (persistentClass == null)
            {
                return;
            }
            ObjectGraphNode node = new ObjectGraphNode(instance, persistentClass, parent);
            // Added before recursing, so a member that points back to this instance, directly or
            // through a cycle, hits the ContainsKey check.
            nodes.Add(instance, node);
            // Classes without this flag become leaf nodes; their members are not read.
            if (persistentClass.HasPersistentClasses)
            {
                for (int i = 0; i < persistentClass.AllMembers.Count; i++)
                {
                    PersistentDataMember member = persistentClass.AllMembers[i];
                    object value;
                    switch (member.PersistableTypeKind)
                    {
                        case PersistableTypeKind.Class:
                            value = member.GetValue(instance);
                            if (value != null)
                            {
                                Scan(model, value, instance);
                            }
                            break;
                        case PersistableTypeKind.Collection:
                            // Entry 0 describes the item type; lists of predefined types,
                            // enumerations or structures hold no class instances to follow.
                            if (member.CollectionItemInfo[0].PersistableTypeKind == PersistableTypeKind.Class)
                            {
                                // A null collection, or one that is not an IList, is passed over.
                                IList collection = member.GetValue(instance) as IList;
                                if (collection != null)
                                {
                                    for (int j = 0; j < collection.Count; j++)
                                    {
                                        // Null items are passed on here; Scan skips them.
                                        Scan(model, collection[j], instance);
                                    }
                                }
                            }
                            break;
                        case PersistableTypeKind.Dictionary:
                            // Walked when either side holds classes, and each side is then checked
                            // on its own, so for a dictionary from strings to objects only the
                            // values are scanned.
                            if (member.CollectionItemInfo[0].PersistableTypeKind == PersistableTypeKind.Class ||
                                member.CollectionItemInfo[1].PersistableTypeKind == PersistableTypeKind.Class)
                            {
                                IDictionary dictionary = member.GetValue(instance) as IDictionary;
                                if (dictionary != null)
                                {
                                    foreach (DictionaryEntry de in dictionary)
                                    {
                                        if (member.CollectionItemInfo[0].PersistableTypeKind == PersistableTypeKind.Class)
                                        {
                                            Scan(model, de.Key, instance);
                                        }
                                        if (member.CollectionItemInfo[1].PersistableTypeKind == PersistableTypeKind.Class)
                                        {
                                            Scan(model, de.Value, instance);
                                        }
                                    }
                                }
                            }
                            break;
                    }
                }
            }
        }

        internal IEnumerable<ObjectGraphNode> Nodes
        {
            // The order is whatever the dictionary enumerates; callers should not depend on it.
            get { return this.nodes.Values; }
        }
    }
}

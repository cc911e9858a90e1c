/*
 * Restores one stored object's member values from its XML form into the instance held by an object
 * slot. Read positions the reader and calls ReadObject, which loops over the data member elements;
 * ReadDataMember matches each to a current member by id and dispatches to the value, collection or
 * dictionary readers. These turn text into typed values through the predefined type serializers,
 * enum parsing, or slot lookups of other objects by identity. Structures nest by calling
 * ReadObject again with a context of identity 0. Values that no longer fit the current model are
 * skipped or dropped, not raised as errors, and each reader leaves the XmlReader on the node after
 * what it consumed.
 */
using System;
using System.IO;
using System.Globalization;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;
using System.Xml;

using FENLEVIA.Karvonite.PersistenceBoundaries;
using FENLEVIA.Karvonite.PredefinedTypes;

namespace FENLEVIA.Karvonite
{
    internal static class ObjectReader
    {
        /// <summary>
        /// Raised after each Read with a null sender, once the XML reader has been closed.
        /// </summary>
        internal static EventHandler Deserialized;

        #region Check methods

        /// <summary>
        /// True only when the stored and current type ids have the same sign: both negative, both
        /// zero or both positive. The magnitudes are not compared, so stored 5 and current 12 pass,
        /// while stored -3 and current 4 do not. Enumeration items carry id 0 (see
        /// CollectionItemInfo), so they pass only against a stored 0.
        /// </summary>
        private static bool CanPopulateCollection(int persistableTypeId, int itemPersistableTypeId)
        {
            if (persistableTypeId < 0 && itemPersistableTypeId < 0)
            {
                return true;
            }
            else if (persistableTypeId > 0 && itemPersistableTypeId > 0)
            {
                return true;
            }
            else if (persistableTypeId == 0 && itemPersistableTypeId == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Arrays, read-only lists and fixed-size lists are left as they are; an array member is
        /// replaced by a new array when items are read.
        /// </summary>
        private static bool ClearCollection(IList list)
        {
            if ((list.Count > 0) && (!list.IsReadOnly) && (!list.IsFixedSize))
            {
                list.Clear();
                return true;
            }
            return false;
        }

        private static void ClearDictionary(IDictionary dictionary)
        {
            if ((dictionary.Count > 0) && (!dictionary.IsReadOnly) && (!dictionary.IsFixedSize))
            {
                dictionary.Clear();
            }
        }

        #endregion

        #region Deserialize methods

        /// <summary>
        /// The stored text is an object identity. Identity 0, a missing or deleted slot, or an
        /// incompatible class sets the member to null. Text that is not an integer makes int.Parse
        /// throw out of the read.
        /// </summary>
        private static void DeserializePersistentObject(SerializationContext context, string value, PersistentDataMember targetDataMember)
        {
            int requestedIdentity = int.Parse(value, CultureInfo.InvariantCulture);
            object data = GetPersistentObject(context, requestedIdentity, targetDataMember.PersistableType);
            targetDataMember.SetValue(context.Instance, data);
        }

        /// <summary>
        /// Identity 0 stands for a null item. An identity that resolves to nothing, or to an object
        /// of the wrong type, adds no item: in an array that slot stays null, and in a list the
        /// later items move up one place. With values 7, 0, 9 where 9 has no slot, a list receives
        /// the object for 7 and then null, while an array of length 3 holds that object, null,
        /// null.
        /// </summary>
        private static void DeserializePersistentObjectCollection(SerializationContext context, CollectionItemInfo itemInfo, bool isArray, IList destinationList, IList<string> values)
        {
            for (int i = 0; i < values.Count; i++)
            {
                int requestedIdentity = int.Parse(values[i], CultureInfo.InvariantCulture);
                if (requestedIdentity == 0)
                {
                    if (isArray)
                    {
                        destinationList[i] = null;
                    }
                    else
                    {
                        destinationList.Add(null);
                    }
                }
                else
                {
                    object data = GetPersistentObject(context, requestedIdentity, itemInfo.Type);
                    if (data != null && itemInfo.Type.IsAssignableFrom(data.GetType()))
                    {
                        if (isArray)
                        {
                            destinationList[i] = data;
                        }
                        else
                        {
                            destinationList.Add(data);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Enum names are matched ignoring case. A name the enum does not define throws
        /// ArgumentException, which is swallowed, so the member keeps the value it had.
        /// </summary>
        private static void DeserializeEnumeration(SerializationContext context, string value, PersistentDataMember targetDataMember)
        {
            try
            {
                object data = Enum.Parse(targetDataMember.PersistableType, value, true);
                targetDataMember.SetValue(context.Instance, data);
            }
            catch (ArgumentException)
            {
            }
        }

        /// <summary>
        /// Null marks a value that failed to parse; the collection reader drops such items.
        /// </summary>
        private static object DeserializeEnumerationValue(Type type, string value)
        {
            try
            {
                return Enum.Parse(type, value, true);
            }
            catch (ArgumentException)
            {
            }
            return null;
        }

        /// <summary>
        /// Unparsable items are left out: in an array their slot keeps the enum's zero value, and
        /// in a list they are simply missing.
        /// </summary>
        private static void DeserializeEnumerationCollection(CollectionItemInfo itemInfo, bool isArray, IList destinationList, IList<string> values)
        {
            for (int i = 0; i < values.Count; i++)
            {
                try
                {
                    object data = DeserializeEnumerationValue(itemInfo.Type, values[i]);
                    if (data != null)
                    {
                        if (isArray)
                        {
                            destinationList[i] = data;
                        }
                        else
                        {
                            destinationList.Add(data);
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// The null flag comes from ReadDataMemberValue and is set only for string members.
        /// Serializers that support TryParse leave the member untouched on bad text. Otherwise
        /// Parse is tried and any exception is swallowed, with the same result.
        /// </summary>
        private static void DeserializePredefinedType(SerializationContext context, string value, bool isNull, PersistentDataMember targetDataMember)
        {
            if (isNull)
            {
                targetDataMember.SetValue(context.Instance, null);
                return;
            }
            object data;
            if (targetDataMember.PredefinedType.TypeSerializer.CanTryParse)
            {
                bool succeeded;
                data = targetDataMember.PredefinedType.TypeSerializer.TryParse(value, out succeeded);
                if (succeeded)
                {
                    targetDataMember.SetValue(context.Instance, data);
                }
                return;
            }
            try
            {
                data = targetDataMember.PredefinedType.TypeSerializer.Parse(value);
                targetDataMember.SetValue(context.Instance, data);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Always uses Parse, never TryParse; an item whose parse throws is left out, as with
        /// enumerations. A null string item parses to null and is kept.
        /// </summary>
        private static void DeserializePredefinedTypeCollection(CollectionItemInfo itemInfo, bool isArray, IList destinationList, IList<string> values)
        {
            for (int i = 0; i < values.Count; i++)
            {
                try
                {
                    object data = itemInfo.PredefinedType.TypeSerializer.Parse(values[i]);
                    if (isArray)
                    {
                        destinationList[i] = data;
                    }
                    else
                    {
                        destinationList.Add(data);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// The items are the structure instances built by ReadCollectionItems; one whose type is
        /// not assignable to the item type is left out.
        /// </summary>
        private static void DeserializeStructureCollection(CollectionItemInfo itemInfo, bool isArray, IList destinationList, IList<object> values)
        {
            for (int i = 0; i < values.Count; i++)
            {
                if (itemInfo.Type.IsAssignableFrom(values[i].GetType()))
                {
                    if (isArray)
                    {
                        destinationList[i] = values[i];
                    }
                    else
                    {
                        destinationList.Add(values[i]);
                    }
                }
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Always creates a new array of exactly the requested length and assigns it to the member,
        /// whatever the member held, so the array's length equals the number of stored items.
        /// </summary>
        private static Array EnsureArrayLength(SerializationContext context, PersistentDataMember dataMember, CollectionItemInfo itemInfo, int arrayLength)
        {
            Array data = Array.CreateInstance(itemInfo.Type, arrayLength);
            dataMember.SetValue(context.Instance, data);
            return data;
        }

        /// <summary>
        /// Resolves identities through the slot processor; identity 0, a missing or deleted slot,
        /// or a class not assignable to the destination type yields null.
        /// </summary>
        private static object GetPersistentObject(SerializationContext context, int requestedIdentity, Type destinationType)
        {
            if (requestedIdentity != 0)
            {
                ObjectSlot slot = context.SlotProcessor.GetSlot(requestedIdentity);
                if (slot != null && !slot.IsDeleted && destinationType.IsAssignableFrom(slot.PersistentClass.PersistableType))
                {
                    // Structure contexts have identity 0, which the check above already excludes,
                    // so this matches only a member referring back to the top-level object being
                    // filled, and it returns that instance.
                    if (requestedIdentity == context.ObjectIdentity)
                    {
                        return context.Instance;
                    }
                    return slot.Instance;
                }
            }
            return null;
        }

        /// <summary>
        /// Entered on the collection element inside a data member element, and returns past it.
        /// formerItemTypeId is -999 when the data member element carried no item type id; the
        /// collection element's own attribute is read instead.
        /// </summary>
        private static void ReadCollection(XmlReader r, SerializationContext context, PersistentDataMember dataMember, int formerItemTypeId)
        {
            // The null-flag attribute must be present, since XmlConvert.ToBoolean throws for a
            // missing one. A null collection consumes only one Read.
            bool isNull = XmlConvert.ToBoolean(r.GetAttribute(AttributeNames.CollectionIsNull));
            if (isNull)
            {
                dataMember.SetValue(context.Instance, null);
                r.Read();
                return;
            }
            IList list = null;
            // Arrays are assigned here only when the element is empty, which gives a zero-length
            // array; otherwise ReadCollectionItems builds one sized to the items.
            if (dataMember.PersistableType.IsArray)
            {
                if (r.IsEmptyElement)
                {
                    EnsureArrayLength(context, dataMember, dataMember.CollectionItemInfo[0], 0);
                }
            }
            else
            {
                // An existing list is reused. A null one is created with the member's
                // parameterless constructor when one is known, and otherwise stays null.
                list = (IList)dataMember.GetValue(context.Instance);
                if (list == null && dataMember.CollectionConstructorInfo != null)
                {
                    list = (IList)dataMember.CollectionConstructorInfo.Invoke(null);
                    dataMember.SetValue(context.Instance, list);
                }
                if (list != null)
                {
                    // Cleared before the empty check, so an empty stored collection also empties
                    // the current list.
                    ClearCollection(list);
                }
            }
            if (r.IsEmptyElement)
            {
                r.Read();
                return;
            }
            int persistableTypeId;
            if (formerItemTypeId == -999)
            {
                persistableTypeId = XmlConvert.ToInt32(r.GetAttribute(AttributeNames.PersistableTypeId));
            }
            else
            {
                persistableTypeId = formerItemTypeId;
            }
            // Entry 0 is the current item type; a stored item type id of a different sign means
            // the items cannot be read into it.
            bool canPopulate = CanPopulateCollection(persistableTypeId, dataMember.CollectionItemInfo[0].PersistableTypeId);
            if (canPopulate && !dataMember.PersistableType.IsArray)
            {
                // Lists must accept Add; arrays are exempt because they are replaced wholesale.
                if (list == null || list.IsReadOnly || list.IsFixedSize)
                {
                    canPopulate = false;
                }
            }
            if (!canPopulate)
            {
                // Skip consumes the whole element, end tag included. The list stays cleared, and
                // an array member keeps its previous value.
                r.Skip();
                return;
            }
            // Moves onto the first item; the Read after ReadCollectionItems steps past the
            // collection's end tag.
            r.Read();
            ReadCollectionItems(r, context, dataMember, dataMember.CollectionItemInfo[0], ref list);
            r.Read();
        }

        /// <summary>
        /// Reads item elements up to the enclosing end tag and fills destinationList. For arrays,
        /// the ref parameter is replaced with a new array of the counted length.
        /// </summary>
        private static void ReadCollectionItems(XmlReader r, SerializationContext context, PersistentDataMember dataMember, CollectionItemInfo itemInfo, ref IList destinationList)
        {
            if (itemInfo.PersistableTypeKind == PersistableTypeKind.Structure)
            {
                // Each structure item is a full object element, read into a fresh instance with
                // identity 0, so ReadObject itself steps past each item's end tag.
                List<object> list = new List<object>();
                while (r.NodeType != XmlNodeType.EndElement)
                {
                    object instance = itemInfo.PersistentType.CreateInstance();
                    ReadObject(r, new SerializationContext(context.SlotProcessor, 0, instance, itemInfo.PersistentType));
                    list.Add(instance);
                }
                if (dataMember.PersistableType.IsArray)
                {
                    destinationList = EnsureArrayLength(context, dataMember, itemInfo, list.Count);
                }
                DeserializeStructureCollection(itemInfo, dataMember.PersistableType.IsArray, destinationList, list);
            }
            else
            {
                List<string> values = new List<string>();
                string value;
                while (r.NodeType != XmlNodeType.EndElement)
                {
                    // Value items are single elements whose value sits in an attribute, so one
                    // Read moves to the next item.
                    value = r.GetAttribute(AttributeNames.CollectionItemValue);
                    // Only string items have a null flag; other kinds pass on the attribute text,
                    // or null when it is absent, and their parsers decide.
                    if (itemInfo.PersistableTypeKind == PersistableTypeKind.PredefinedType && itemInfo.PredefinedType.Id == PredefinedTypeInfo.StringId)
                    {
                        if (XmlConvert.ToBoolean(r.GetAttribute(AttributeNames.CollectionItemIsNull)))
                        {
                            value = null;
                        }
                    }
                    values.Add(value);
                    r.Read();
                }
                // Counting first lets the array be created at its final size before any item is
                // written by index.
                if (dataMember.PersistableType.IsArray)
                {
                    destinationList = EnsureArrayLength(context, dataMember, itemInfo, values.Count);
                }
                // Kinds other than these three add no items, although their elements were still
                // consumed.
                switch (itemInfo.PersistableTypeKind)
                {
                    case PersistableTypeKind.Enumeration:
                        DeserializeEnumerationCollection(itemInfo, dataMember.PersistableType.IsArray, destinationList, values);
                        break;
                    case PersistableTypeKind.PredefinedType:
                        DeserializePredefinedTypeCollection(itemInfo, dataMember.PersistableType.IsArray, destinationList, values);
                        break;
                    case PersistableTypeKind.Class:
                        DeserializePersistentObjectCollection(context, itemInfo, dataMember.PersistableType.IsArray, destinationList, values);
                        break;
                }
            }
        }

        /// <summary>
        /// Reads one "D" element. Members missing from the current type, or whose kind changed from
        /// or to collection or dictionary, or from structure, are skipped, so older stored data
        /// still loads.
        /// </summary>
        private static void ReadDataMember(XmlReader r, SerializationContext context)
        {
            int id = XmlConvert.ToInt32(r.GetAttribute(AttributeNames.Id));
            // Kind names are parsed ignoring case; an unknown name throws out of the read.
            PersistableTypeKind persistableTypeKind = (PersistableTypeKind)Enum.Parse(typeof(PersistableTypeKind), r.GetAttribute(AttributeNames.PersistableTypeKind), true);
            // Sentinel meaning the stored element gave no item type id for a collection.
            int formerItemTypeId = -999;
            if (persistableTypeKind == PersistableTypeKind.Collection)
            {
                string value = r.GetAttribute(AttributeNames.PersistableTypeId);
                if (value != null)
                {
                    formerItemTypeId = XmlConvert.ToInt32(value);
                }
            }
            PersistentDataMember dataMember = context.PersistentType.GetMember(id);
            if (dataMember == null)
            {
                // ReadToNextSibling moves to the next data member element or, when there is none,
                // to the parent's end tag.
                r.ReadToNextSibling(AttributeNames.DataMemberNode);
                return;
            }
            int persistableTypeId;
            switch (persistableTypeKind)
            {
                case PersistableTypeKind.Collection:
                    if (dataMember.PersistableTypeKind != PersistableTypeKind.Collection)
                    {
                        r.ReadToNextSibling(AttributeNames.DataMemberNode);
                        return;
                    }
                    // Steps from the data member element onto its collection element; the Read
                    // after ReadCollection moves past the data member's end tag.
                    r.Read();
                    ReadCollection(r, context, dataMember, formerItemTypeId);
                    r.Read();
                    break;
                case PersistableTypeKind.Dictionary:
                    if (dataMember.PersistableTypeKind != PersistableTypeKind.Dictionary)
                    {
                        r.ReadToNextSibling(AttributeNames.DataMemberNode);
                        return;
                    }
                    r.Read();
                    ReadDictionary(r, context, dataMember);
                    r.Read();
                    break;
                default:
                    // A stored structure whose member is now of another kind is skipped whole.
                    if (persistableTypeKind == PersistableTypeKind.Structure && dataMember.PersistableTypeKind != PersistableTypeKind.Structure)
                    {
                        r.Skip();
                        return;
                    }
                    // Type id of the stored value; for strings it decides whether the null flag is
                    // read.
                    persistableTypeId = XmlConvert.ToInt32(r.GetAttribute(AttributeNames.PersistableTypeId));
                    ReadDataMemberValue(r, context, persistableTypeKind, persistableTypeId, dataMember);
                    // Moves past the data member element once its value has been applied.
                    r.Read();
                    break;
            }
        }

        private static void ReadDataMemberValue(XmlReader r, SerializationContext context, PersistableTypeKind persistableTypeKind, int persistableTypeId, PersistentDataMember dataMember)
        {
            // Read before the dispatch; structure members ignore it and read their child element
            // instead.
            string value = r.GetAttribute(AttributeNames.DataMemberValue);
            bool isNull = false;
            // The null flag is consulted only when both the stored value and the current member
            // are strings. A stored string read into an int member, say, passes its text to the
            // int parser.
            if (persistableTypeId == PredefinedTypeInfo.StringId && persistableTypeId == dataMember.PersistableTypeId)
            {
                isNull = XmlConvert.ToBoolean(r.GetAttribute(AttributeNames.DataMemberIsNull));
            }
            // The value is used only when the stored kind equals the member's current kind;
            // otherwise it is ignored and the member keeps its value.
            switch (dataMember.PersistableTypeKind)
            {
                case PersistableTypeKind.PredefinedType:
                    if (persistableTypeKind == PersistableTypeKind.PredefinedType)
                    {
                        DeserializePredefinedType(context, value, isNull, dataMember);
                    }
                    break;
                case PersistableTypeKind.Enumeration:
                    if (persistableTypeKind == PersistableTypeKind.Enumeration)
                    {
                        DeserializeEnumeration(context, value, dataMember);
                    }
                    break;
                case PersistableTypeKind.Class:
                    if (persistableTypeKind == PersistableTypeKind.Class)
                    {
                        DeserializePersistentObject(context, value, dataMember);
                    }
                    break;
                case PersistableTypeKind.Structure:
                    if (persistableTypeKind == PersistableTypeKind.Structure)
                    {
                        // Moves onto the structure's object element; an empty one means no stored
                        // members, and nothing is changed.
                        r.Read();
                        if (r.IsEmptyElement)
                        {
                            r.Read();
                            break;
                        }
                        // The member's current value is read into and then written back to the
                        // member.
                        object instance = dataMember.GetValue(context.Instance);
                        ReadObject(r, new SerializationContext(context.SlotProcessor, 0, instance, dataMember.PersistentType));
                        dataMember.SetValue(context.Instance, instance);
                    }
                    break;
            }
        }

        /// <summary>
        /// Entered on the dictionary element, and returns past it. The stored keys and values are
        /// two child lists, read with ReadCollectionItems into temporary lists and then paired by
        /// position.
        /// </summary>
        private static void ReadDictionary(XmlReader r, SerializationContext context, PersistentDataMember dataMember)
        {
            bool isNull = XmlConvert.ToBoolean(r.GetAttribute(AttributeNames.DictionaryIsNull));
            if (isNull)
            {
                dataMember.SetValue(context.Instance, null);
                r.Read();
                return;
            }
            int keyTypeId = XmlConvert.ToInt32(r.GetAttribute(AttributeNames.DictionaryKeyPersistableTypeId));
            int valueTypeId = XmlConvert.ToInt32(r.GetAttribute(AttributeNames.DictionaryValuePersistableTypeId));
            // Entry 0 describes the keys and entry 1 the values; both must match by sign.
            bool canPopulate = CanPopulateCollection(keyTypeId, dataMember.CollectionItemInfo[0].PersistableTypeId) && CanPopulateCollection(valueTypeId, dataMember.CollectionItemInfo[1].PersistableTypeId);
            IDictionary dictionary = (IDictionary)dataMember.GetValue(context.Instance);
            if (dictionary == null && dataMember.CollectionConstructorInfo != null)
            {
                dictionary = (IDictionary)dataMember.CollectionConstructorInfo.Invoke(null);
                dataMember.SetValue(context.Instance, dictionary);
            }
            if (dictionary != null)
            {
                // Cleared before the empty and compatibility checks, so an empty or unreadable
                // stored dictionary still empties a writable current one.
                ClearDictionary(dictionary);
            }
            if (r.IsEmptyElement)
            {
                r.Read();
                return;
            }
            if (canPopulate)
            {
                if (dictionary == null || dictionary.IsReadOnly || dictionary.IsFixedSize)
                {
                    canPopulate = false;
                }
            }
            if (!canPopulate)
            {
                r.Skip();
                return;
            }
            // Temporary lists, not arrays, so ReadCollectionItems appends to them.
            IList keys = new List<object>();
            IList values = new List<object>();
            // Moves onto the keys element; an empty one means no keys.
            r.Read();
            if (r.IsEmptyElement)
            {
                r.Read();
            }
            else
            {
                r.Read();
                ReadCollectionItems(r, context, dataMember, dataMember.CollectionItemInfo[0], ref keys);
                r.Read();
            }
            if (r.IsEmptyElement)
            {
                r.Read();
            }
            else
            {
                r.Read();
                ReadCollectionItems(r, context, dataMember, dataMember.CollectionItemInfo[1], ref values);
                r.Read();
            }
            // Pairs are added only when both lists end up the same non-zero length. Unreadable
            // items are dropped, so one key object that no longer resolves leaves three keys
            // against four values, and the dictionary stays empty. A repeated or null key makes
            // Add throw out of the read.
            if (keys.Count == values.Count && keys.Count > 0)
            {
                for (int i = 0; i < keys.Count; i++)
                {
                    dictionary.Add(keys[i], values[i]);
                }
            }
            // Moves past the dictionary's end tag.
            r.Read();
        }

        /// <summary>
        /// Members are read only when the stored persistent type id matches the expected type. On a
        /// mismatch the whole element is skipped, its end tag included.
        /// </summary>
        private static void ReadObject(XmlReader r, SerializationContext context)
        {
            int persistentTypeId = XmlConvert.ToInt32(r.GetAttribute(AttributeNames.PersistentTypeId));
            if (persistentTypeId == context.PersistentType.Id)
            {
                // Moves onto the first child; the loop ends at the first node that is not a data
                // member element.
                r.Read();
                while (r.Name == AttributeNames.DataMemberNode)
                {
                    ReadDataMember(r, context);
                }
                // Structure contexts use identity 0 and step past their own end tag here, so their
                // callers land on the next sibling; for other identities the end tag is left
                // unread.
                if (context.ObjectIdentity == 0)
                {
                    r.Read();
                }
            }
            else
            {
                r.Skip();
            }
        }

        #endregion

        #region Methods

        internal static void Read(Stream input, ObjectSlot slot)
        {
            using (XmlReader r = XmlManager.CreateReader(input, false))
            {
                // Moves past any XML declaration, whitespace or comments onto the root element,
                // where the persistent type id attribute is read.
                r.MoveToContent();
                ReadObject(r, new SerializationContext(slot));
            }
            // Copied to a local so that a handler removed by another thread between the test and
            // the call cannot leave a null to invoke.
            EventHandler deserialized = Deserialized;
            if (deserialized != null)
            {
                deserialized(null, EventArgs.Empty);
            }
        }

        #endregion
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

using FENLEVIA.Karvonite.PersistenceBoundaries;
using FENLEVIA.Karvonite.PredefinedTypes;

namespace FENLEVIA.Karvonite
{
	/// <summary>
	/// Used to serialize instances of persistable types.
	/// </summary>
	internal static class ObjectWriter
	{
		#region Methods

		static string SerializeEnumerationValue(object value)
		{
			return value.ToString();
		}

		static string SerializePersistentObject(SerializationContext context, object instance)
		{
			// 0 means a null reference when the object is read back.
			int persistentObjectId = 0;
			
			if (instance != null)
			{
				// Objects with no slot, such as ones never added to the library, are also written
				// as 0.
				ObjectSlot objectSlot = context.SlotProcessor.GetSlot(instance);

				// Note: since a RS that was saved many times may contain deleted obejcts, then there may be object that was re-loaded and then deleted
				// during the work of this user and stayed to work, but when the program reload this object, there will be a reference to an object
				// that has been deleted. So, A persistable object that has been deleted should have the same treatment of a non existing object. That
				// is, references to that object remain with the id 0, telling the "De-serializer Engine" to use a null reference.
				// The conclusion here, is that A persistable object that once was deleted [IsDeleted == true] but it is still being referenced
				// from another object, is a valid object until the last save operation that was made previously to the creation
				// of the reference to that object. Since such reference was created after the last save, and since there is not another one to
				// make the reference to such an object invalid...  then at the time the user launches SaveAll it's because he is not caring 
				// about such deleted objects... otherwise he would have to recover or undo creations or deletions...
				// Note that there is not the analog in de-serialization, since it is desirable that the in RAM graph have a complete
				// image of the in disk graph, as of the last save operation.
				if (objectSlot != null && objectSlot.IsDeleted == false)
					persistentObjectId = objectSlot.Identity;
			}

			//we are getting 0 or positive

			return XmlConvert.ToString(persistentObjectId);
		}

		/// <summary>
		/// Checks the exact runtime type, so a subclass missing from the model returns false.
		/// </summary>
		static bool ShouldWriteObject(SerializationContext context, object instance)
		{
			// Checks if the specified instance is of a persistable type,
			// if not it must be set to null before serializing.

			// Some persistable types may have subclasses from a non-persistable hierarchy; the engine
			// behaves as if they were not persistable.

			return instance == null || context.SlotProcessor.PersistenceModel.Classes.Contains(instance.GetType());
		}

		static void WriteCollectionItems(XmlWriter w, SerializationContext context, IEnumerable collection, CollectionItemInfo itemInfo)
		{
			string elementValue;

			// Classes skipped by ShouldWriteObject write no item, so the list read back can be
			// shorter than the one written.
			foreach (object item in collection)
			{
				switch (itemInfo.PersistableTypeKind)
				{
					// Collection item kinds are limited by CollectionItemInfo, so nested
					// collections and dictionaries are never written here.
					case PersistableTypeKind.Collection:
						break; // will never happen.

					case PersistableTypeKind.Dictionary:
						break; // will never happen.

					case PersistableTypeKind.Enumeration:
						elementValue = SerializeEnumerationValue(item);
						WriteCollectionItem(w, elementValue);
						break;

					case PersistableTypeKind.PredefinedType:
						elementValue = itemInfo.PredefinedType.TypeSerializer.Serialize(item);
						WriteCollectionItem(w, elementValue);
						break;

					case PersistableTypeKind.Structure:
						// A structure could also include a reference to another element 
						// like an another structure, class or enumeration item.
						WriteObject(w, new SerializationContext(context.SlotProcessor, 0, item, itemInfo.PersistentType));
						break;

					case PersistableTypeKind.Class:
						if (ShouldWriteObject(context, item))
						{
							elementValue = SerializePersistentObject(context, item);
							WriteCollectionItem(w, elementValue);
						}
						break;
				}
			}
		}

		static void WriteCollection(XmlWriter w, SerializationContext context, IEnumerable collection, CollectionItemInfo itemInfo)
		{
			w.WriteStartElement(AttributeNames.Collection);
			// CN is always written, so a null collection can be told apart from an empty one.
			w.WriteAttributeString(AttributeNames.CollectionIsNull, XmlConvert.ToString(collection == null));
			w.WriteAttributeString(AttributeNames.PersistableTypeId, itemInfo.PersistableTypeId.ToString(CultureInfo.InvariantCulture));
			
			if (collection != null)
				WriteCollectionItems(w, context, collection, itemInfo);

			w.WriteEndElement();
		}

		static void WriteCollectionItem(XmlWriter w, string value)
		{
			w.WriteStartElement(AttributeNames.CollectionItem);
			w.WriteAttributeString(AttributeNames.CollectionItemValue, value);
			// N marks a null value, since V is written even when it is null.
			w.WriteAttributeString(AttributeNames.CollectionItemIsNull, XmlConvert.ToString(value == null));
			w.WriteEndElement();
		}

		/// <summary>
		/// Writes one D element; P and T tell the reader how to read the value that follows.
		/// </summary>
		static void WriteDataMember(XmlWriter w, PersistentDataMember dataMember, SerializationContext context)
		{
			// Write the start element of the serialzied data member.
			w.WriteStartElement(AttributeNames.DataMemberNode);

			// Inlcude the decalration identity.
			w.WriteAttributeString(AttributeNames.Id, dataMember.Id.ToString(CultureInfo.InvariantCulture));
			// Include the persistable kind of the data member.
			w.WriteAttributeString(AttributeNames.PersistableTypeKind, ((int)dataMember.PersistableTypeKind).ToString(CultureInfo.InvariantCulture));

			// If the member of this kind requires the persistent type,
			// include the persistable type's identity of the data member.
			if (dataMember.PersistableTypeKind != PersistableTypeKind.Collection &&
				dataMember.PersistableTypeKind != PersistableTypeKind.Dictionary)
			{
				w.WriteAttributeString(AttributeNames.PersistableTypeId, dataMember.PersistableTypeId.ToString(CultureInfo.InvariantCulture));
			}

			// Get the value of the member and write it to the output buffer.
			object value = dataMember.GetValue(context.Instance);
			switch (dataMember.PersistableTypeKind)
			{
				case PersistableTypeKind.Collection:
					WriteCollection(w, context, value as IEnumerable, dataMember.CollectionItemInfo[0]);
					break;

				case PersistableTypeKind.Dictionary:
					// Key and value lists are written in separate CL elements in the same
					// enumeration order, so the reader pairs them by position.
					WriteDictionary(w, context, value as IDictionary, dataMember.CollectionItemInfo[0], dataMember.CollectionItemInfo[1]);
					break;

				case PersistableTypeKind.Enumeration:
					WriteDataMemberValue(w, SerializeEnumerationValue(value));
					break;

				case PersistableTypeKind.PredefinedType:
					WriteDataMemberValue(w, dataMember.PredefinedType.TypeSerializer.Serialize(value));
					break;

				case PersistableTypeKind.Structure:
					// A structure could also include a reference to another element 
					// like an another structure, class or enumeration item.
					WriteObject(w, new SerializationContext(context.SlotProcessor, 0, value, dataMember.PersistentType));
					break;

				case PersistableTypeKind.Class:
					if (ShouldWriteObject(context, value))
					{
						WriteDataMemberValue(w, SerializePersistentObject(context, value));
					}
					else
					{
						// An object whose type is not in the model is stored as a null reference.
						WriteDataMemberValue(w, SerializePersistentObject(context, null));
					}
					break;
			}

			// End of serializeing the dataMember element.
			w.WriteEndElement();
		}

		static void WriteDataMemberValue(XmlWriter w, string value)
		{
			w.WriteAttributeString(AttributeNames.DataMemberValue, value);
			w.WriteAttributeString(AttributeNames.DataMemberIsNull, XmlConvert.ToString(value == null));
		}

		static void WriteDictionary(XmlWriter w, SerializationContext context, IDictionary dictionary, CollectionItemInfo keyItemInfo, CollectionItemInfo valueItemInfo)
		{
			w.WriteStartElement(AttributeNames.Dictionary);
			// T1 and T2 are written only for a dictionary that is not null.
			w.WriteAttributeString(AttributeNames.DictionaryIsNull, XmlConvert.ToString(dictionary == null));
			
			if (dictionary != null)
			{
				w.WriteAttributeString(AttributeNames.DictionaryKeyPersistableTypeId, keyItemInfo.PersistableTypeId.ToString(CultureInfo.InvariantCulture));
				w.WriteAttributeString(AttributeNames.DictionaryValuePersistableTypeId, valueItemInfo.PersistableTypeId.ToString(CultureInfo.InvariantCulture));

				// An entry whose key or value is an object that is not written is left out whole, so
				// the key and value lists stay paired by position.
				List<object> keys = new List<object>();
				List<object> values = new List<object>();
				foreach (DictionaryEntry entry in dictionary)
				{
					if ((keyItemInfo.PersistableTypeKind != PersistableTypeKind.Class || ShouldWriteObject(context, entry.Key)) &&
						(valueItemInfo.PersistableTypeKind != PersistableTypeKind.Class || ShouldWriteObject(context, entry.Value)))
					{
						keys.Add(entry.Key);
						values.Add(entry.Value);
					}
				}

				w.WriteStartElement(AttributeNames.Collection);
				WriteCollectionItems(w, context, keys, keyItemInfo);
				w.WriteEndElement();

				w.WriteStartElement(AttributeNames.Collection);
				WriteCollectionItems(w, context, values, valueItemInfo);
				w.WriteEndElement();
			}
			
			w.WriteEndElement();
		}

		static void WriteObject(XmlWriter w, SerializationContext context)
		{
			w.WriteStartElement(AttributeNames.ObjectNode);
			{
				w.WriteAttributeString(AttributeNames.Id, XmlConvert.ToString(context.ObjectIdentity));
				w.WriteAttributeString(AttributeNames.PersistentTypeId, XmlConvert.ToString(context.PersistentType.Id));

				// Members are written in AllMembers order.
				for (int index = 0; index < context.PersistentType.AllMembers.Count; index++)
				{
					WriteDataMember(w, context.PersistentType.AllMembers[index], context);
				}
			}
			w.WriteEndElement();
		}
		#endregion

		internal static void Write(Stream output, ObjectSlot slot)
		{
			// Write Declaration of Encoding and Version; create writer

			using (XmlWriter w = XmlManager.CreateWriter(output, false))
			{
				WriteObject(w, new SerializationContext(slot));

				// Flush the buffer to the output stream.
				w.Flush();
			}	   
		}
	}
}

/*
 * Holds a copy of every member value of one persistent object and later reports whether the object
 * still matches it. Entry i of dataMemberValues belongs to persistentClass.AllMembers[i], so the
 * member order must not change between capture and comparison. Lists and dictionaries are copied
 * one level deep into arrays, so adding, removing or replacing items is noticed, while items are
 * compared only with Equals. A class-typed reference counts as a change when the SlotProcessor has
 * no slot for the referenced object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using FENLEVIA.Karvonite.PersistenceBoundaries;

namespace FENLEVIA.Karvonite
{
	internal sealed class PersistentObjectSnapshot
	{
		/// <summary>
		/// Only one of the three fields is set, depending on the member kind. All stay null for a
		/// null list or dictionary.
		/// </summary>
		private sealed class DataMemberValue
		{
			internal readonly object[] Collection;
			internal readonly object[][] Dictionary;
			internal readonly object Value;

			internal DataMemberValue(object value)
			{
				this.Value = value;
			}

			internal DataMemberValue(IList collection)
			{
				if (collection != null)
				{
					this.Collection = new object[collection.Count];
					for (int i = 0; i < collection.Count; i++)
					{
						this.Collection[i] = collection[i];
					}
				}
			}

			/// <summary>
			/// Keys go in row 0 and values in row 1, in the dictionary's enumeration order.
			/// </summary>
			internal DataMemberValue(IDictionary dictionary)
			{
				if (dictionary != null)
				{
					this.Dictionary = new object[][] { new object[dictionary.Count], new object[dictionary.Count] };
					int i = 0;
					foreach (DictionaryEntry entry in dictionary)
					{
						this.Dictionary[0][i] = entry.Key;
						this.Dictionary[1][i] = entry.Value;
						i++;
					}
				}
			}
		}

		private DataMemberValue[] dataMemberValues;
		private readonly PersistentClass persistentClass;
		private readonly object persistentObject;
		private readonly SlotProcessor slotProcessor;

		internal PersistentObjectSnapshot(SlotProcessor slotProcessor, PersistentClass persistentClass, object persistentObject)
		{
			this.slotProcessor = slotProcessor;
			this.persistentClass = persistentClass;
			this.persistentObject = persistentObject;
			Initialize();
		}

		/// <summary>
		/// Compares items by position, in enumeration order. The caller has already checked that
		/// the counts match, so list[count] stays in range.
		/// </summary>
		private static bool AreEqualItems(ICollection collection, IList list)
		{
			int count = 0;
			foreach (object item in collection)
			{
				if (!object.Equals(list[count], item))
				{
					return false;
				}
				count++;
			}
			return true;
		}

		/// <summary>
		/// dataMemberName holds the member being read, so a failure message can name it.
		/// </summary>
		private void Initialize()
		{
			string dataMemberName = string.Empty;
			this.dataMemberValues = new DataMemberValue[this.persistentClass.AllMembers.Count];
			try
			{
				for (int index = 0; index < this.persistentClass.AllMembers.Count; index++)
				{
					PersistentDataMember dataMember = this.persistentClass.AllMembers[index];
					dataMemberName = dataMember.Name;
					object dataMemberValue = dataMember.GetValue(this.persistentObject);
					switch (dataMember.PersistableTypeKind)
					{
						case PersistableTypeKind.Collection:
							this.dataMemberValues[index] = new DataMemberValue(dataMemberValue as IList);
							break;
						case PersistableTypeKind.Dictionary:
							this.dataMemberValues[index] = new DataMemberValue(dataMemberValue as IDictionary);
							break;
						default:
							this.dataMemberValues[index] = new DataMemberValue(dataMemberValue);
							break;
					}
				}
			}
			catch (TargetInvocationException exception)
			{
				string exceptionMessage = string.Format(CultureInfo.CurrentCulture, "Attempt to create an internal copy of an object failed.\nObject Type={0}, DataMember={1}\nCause={2}.", this.persistentClass.PersistableType.FullName, dataMemberName, exception.InnerException.Message);
				throw new ObjectSnapshotException(exceptionMessage, exception.InnerException);
			}
		}

		/// <summary>
		/// True when exactly one of the two is null.
		/// </summary>
		private static bool IsOneOfBothNull(object instance1, object instance2)
		{
			return (instance1 == null && instance2 != null) || (instance2 == null && instance1 != null);
		}

		private static bool ShouldCompareCollectionItems(ICollection collection1, ICollection collection2)
		{
			return collection1 != null && collection2 != null && collection1.Count == collection2.Count;
		}

		/// <summary>
		/// Returns at the first difference. Example: a list captured as [1, 2] that now holds [1,
		/// 2, 3] fails the count check and reports DoesNotMatchPersistentObject.
		/// </summary>
		internal PersistentObjectSnapshotState GetState()
		{
			for (int index = 0; index < this.persistentClass.AllMembers.Count; index++)
			{
				PersistentDataMember dataMember = this.persistentClass.AllMembers[index];
				object dataMemberValue = dataMember.GetValue(this.persistentObject);
				DataMemberValue sourceDataMemberValue = this.dataMemberValues[index];
				switch (dataMember.PersistableTypeKind)
				{
					case PersistableTypeKind.Collection:
						IList collection = dataMember.GetValue(this.persistentObject) as IList;
						if (collection != null || sourceDataMemberValue.Collection != null)
						{
							if (IsOneOfBothNull(collection, sourceDataMemberValue.Collection))
							{
								return PersistentObjectSnapshotState.DoesNotMatchPersistentObject;
							}
							if (ShouldCompareCollectionItems(collection, sourceDataMemberValue.Collection))
							{
								for (int i = 0; i < collection.Count; i++)
								{
									if (!object.Equals(collection[i], sourceDataMemberValue.Collection[i]))
									{
										return PersistentObjectSnapshotState.DoesNotMatchPersistentObject;
									}
								}
							}
							else
							{
								return PersistentObjectSnapshotState.DoesNotMatchPersistentObject;
							}
						}
						break;
					case PersistableTypeKind.Dictionary:
						IDictionary dictionary = dataMember.GetValue(this.persistentObject) as IDictionary;
						if (dictionary != null || sourceDataMemberValue.Dictionary != null)
						{
							if (IsOneOfBothNull(dictionary, sourceDataMemberValue.Dictionary))
							{
								return PersistentObjectSnapshotState.DoesNotMatchPersistentObject;
							}
							// The current dictionary's count is compared with the length of the
							// captured key array.
							if (ShouldCompareCollectionItems(dictionary, sourceDataMemberValue.Dictionary[0]))
							{
								// Keys and values must come out in the same order as at capture
								// time to match.
								if (!AreEqualItems(dictionary.Keys, sourceDataMemberValue.Dictionary[0]))
								{
									return PersistentObjectSnapshotState.DoesNotMatchPersistentObject;
								}
								if (!AreEqualItems(dictionary.Values, sourceDataMemberValue.Dictionary[1]))
								{
									return PersistentObjectSnapshotState.DoesNotMatchPersistentObject;
								}
							}
							else
							{
								return PersistentObjectSnapshotState.DoesNotMatchPersistentObject;
							}
						}
						break;
					default:
						// Both null counts as unchanged.
						if (dataMemberValue != null || sourceDataMemberValue.Value != null)
						{
							// A reference to an object that has no slot yet counts as a change,
							// even if it is the same reference that was captured.
							if (dataMember.PersistableTypeKind == PersistableTypeKind.Class
								&& dataMemberValue != null && this.slotProcessor.GetSlot(dataMemberValue) == null)
							{
								return PersistentObjectSnapshotState.DoesNotMatchPersistentObject;
							}

							if (IsOneOfBothNull(dataMemberValue, sourceDataMemberValue.Value))
							{
								return PersistentObjectSnapshotState.DoesNotMatchPersistentObject;
							}
							// Uses the current value's Equals, so a class member matches only as
							// far as that type's Equals allows.
							if (dataMemberValue != null
								&& sourceDataMemberValue.Value != null
								&& !dataMemberValue.Equals(sourceDataMemberValue.Value))
							{
								return PersistentObjectSnapshotState.DoesNotMatchPersistentObject;
							}
						}
						break;
				}
			}
			return PersistentObjectSnapshotState.MatchPersistentObject;
		}
	}
}

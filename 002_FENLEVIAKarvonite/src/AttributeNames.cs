/*
 * Names the tree nodes and attributes read during deserialization, each as a short string
 * constant.
 */
namespace FENLEVIA.Karvonite
{
	/// <summary>
	/// Provides names for tree node attribute names used to deserialize objects.
	/// </summary>
	static internal class AttributeNames
	{
		internal const string Collection = "CL";
		internal const string CollectionIsNull = "CN";
		internal const string CollectionItem = "I";
		internal const string CollectionItemValue = "V";
		/// <summary>
		/// CollectionItemIsNull and DataMemberIsNull share "N", the two Value names share "V", and
		/// PersistableTypeKind and PersistentTypeId share "P", so a name alone doesn't tell which
		/// member of a pair it stands for.
		/// </summary>
		internal const string CollectionItemIsNull = "N";
		internal const string DataMemberIsNull = "N";
		internal const string DataMemberNode = "D";
		internal const string DataMemberValue = "V";
		internal const string Dictionary = "DY";
		internal const string DictionaryIsNull = "DN";
		internal const string DictionaryKeyPersistableTypeId = "T1";
		internal const string DictionaryValuePersistableTypeId = "T2";
		internal const string Id = "Id";
		internal const string ObjectNode = "O";
		internal const string PersistableTypeId = "T";
		internal const string PersistableTypeKind = "P";
		internal const string PersistentTypeId = "P";

	} // AttributeNames

} // FENLEVIA.Karvonite

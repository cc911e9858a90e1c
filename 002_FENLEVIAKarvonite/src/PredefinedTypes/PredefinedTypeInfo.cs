/*
 * Gives each predefined type a fixed negative integer id, all counted down from BooleanId, so the
 * seventeen values run from -1 to -17 without a gap or repeat.
 */
namespace FENLEVIA.Karvonite.PredefinedTypes
{
	/// <summary>
	/// Contains constants that identify predefined types.
	/// </summary>
	internal static class PredefinedTypeInfo
	{
		internal const int BooleanId = -1;
		internal const int ByteId = BooleanId - 1;
		internal const int CharId = BooleanId - 2;
		internal const int DateTimeId = BooleanId - 3;
		internal const int DecimalId = BooleanId - 4;
		internal const int DoubleId = BooleanId - 5;
		/// <summary>
		/// Worked example: GuidId is -1 - 6 = -7; every id here is derived from BooleanId, so
		/// changing BooleanId moves all of them.
		/// </summary>
		internal const int GuidId = BooleanId - 6;
		internal const int Int16Id = BooleanId - 7;
		internal const int Int32Id = BooleanId - 8;
		internal const int Int64Id = BooleanId - 9;
		internal const int SingleId = BooleanId - 10;
		internal const int StringId = BooleanId - 11;
		internal const int TimeSpanId = BooleanId - 12;
		internal const int SByteId = BooleanId - 13;
		internal const int UInt16Id = BooleanId - 14;
		internal const int UInt32Id = BooleanId - 15;
		internal const int UInt64Id = BooleanId - 16;

	} // PredefinedTypeInfo

} // FENLEVIA.Karvonite.PredefinedTypes

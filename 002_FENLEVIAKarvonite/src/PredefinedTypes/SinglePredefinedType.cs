using System;
using System.Globalization;

namespace FENLEVIA.Karvonite.PredefinedTypes
{
	internal sealed class SinglePredefinedType : PredefinedType
	{
		internal SinglePredefinedType() : base(PredefinedTypeInfo.SingleId, "System.Single", "mscorlib")
		{

			SetTypeSerializer(new Serializer());

		} // SinglePredefinedType




		private sealed class Serializer : TypeSerializer
		{
		
			internal Serializer() : base(typeof(float))
			{



			} // Serializer




			internal override bool CanTryParse
			{
			
				get
				{

					return true;


				} // get

			} // CanTryParse




			internal override object TryParse(string value, out bool succeeded)
			{

				float returnValue;

				// The invariant format makes stored text independent of the current thread
				// culture, so "1.5" is always read with '.' as the decimal point. When parsing
				// fails, the method returns 0 boxed as a float and sets succeeded to false.
				succeeded = float.TryParse(value, NumberStyles.Float, NumberFormatInfo.InvariantInfo, out returnValue);

				return returnValue;

			} // TryParse




			public override object Parse(string value)
			{

				// Without explicit styles, this accepts Float plus thousands separators, which
				// TryParse rejects. It throws when the text is invalid.
				return float.Parse(value, NumberFormatInfo.InvariantInfo);

			} // Parse




			public override string Serialize(object instance)
			{
			
				// Invariant culture keeps the decimal point as '.' so TryParse and Parse can read
				// the text back; nine significant digits read back as the very same float.
				return ((float)instance).ToString("G9", NumberFormatInfo.InvariantInfo);


			} // Serialize

		} // Serializer




	} // SinglePredefinedType

} // FENLEVIA.Karvonite.PredefinedTypes

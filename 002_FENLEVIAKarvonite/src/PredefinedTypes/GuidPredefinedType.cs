/*
 * Registers System.Guid as a predefined type under GuidId, with a nested serializer that writes a
 * Guid through ToString and reads the text back through the Guid string constructor.
 */
using System;

namespace FENLEVIA.Karvonite.PredefinedTypes
{
	internal sealed class GuidPredefinedType : PredefinedType
	{

		internal GuidPredefinedType() : base(PredefinedTypeInfo.GuidId, "System.Guid", "mscorlib")
		{

			SetTypeSerializer(new Serializer());


		} // GuidPredefinedType




		private sealed class Serializer : TypeSerializer
		{
		
			internal Serializer() : base(typeof(System.Guid))
			{



			} // Serializer




			public override object Parse(string value)
			{
			
				// The constructor accepts the hyphenated text that ToString() writes, so Serialize
				// output reads back; malformed text throws FormatException.
				return new System.Guid(value);


			} // Parse




			public override string Serialize(object instance)
			{
			
				return ((System.Guid)instance).ToString();


			} // Serialize

		} // Serializer
	
	} // GuidPredefinedType

} // FENLEVIA.Karvonite.PredefinedTypes

/*
 * Registers System.Byte under its predefined id with an invariant-culture serializer.
 * NumberStyles.Integer allows surrounding whitespace and a leading sign. Values outside 0 to 255,
 * such as "256" or "-1", make Parse throw OverflowException, while TryParse reports failure and
 * returns a boxed 0.
 */
using System;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;

namespace FENLEVIA.Karvonite.PredefinedTypes
{
	internal sealed class BytePredefinedType : PredefinedType
	{
		internal BytePredefinedType()
			: base(PredefinedTypeInfo.ByteId, "System.Byte", "mscorlib")
		{
			this.SetTypeSerializer(new Serializer());
		}

		private sealed class Serializer : TypeSerializer
		{
			internal Serializer()
				: base(typeof(byte))
			{
			}

			internal override bool CanTryParse { get { return true; } }

			internal override object TryParse(string value, out bool succeeded)
			{
				byte result;
				succeeded = byte.TryParse(value, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out result);
				return result;
			}

			public override object Parse(string value)
			{
				return byte.Parse(value, NumberStyles.Integer, NumberFormatInfo.InvariantInfo);
			}

			public override string Serialize(object instance)
			{
				return ((byte)instance).ToString(NumberFormatInfo.InvariantInfo);
			}
		}
	}
}

/*
 * Registers System.UInt64 under its predefined id with an invariant-culture serializer.
 * NumberStyles.Integer allows surrounding whitespace and a sign. Negative text, or anything above
 * 18446744073709551615, makes Parse throw OverflowException, while TryParse reports failure and
 * returns a boxed 0.
 */
using System;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;

namespace FENLEVIA.Karvonite.PredefinedTypes
{
	internal sealed class UInt64PredefinedType : PredefinedType
	{
		internal UInt64PredefinedType()
			: base(PredefinedTypeInfo.UInt64Id, "System.UInt64", "mscorlib")
		{
			this.SetTypeSerializer(new Serializer());
		}

		private sealed class Serializer : TypeSerializer
		{
			internal Serializer()
				: base(typeof(ulong))
			{
			}

			internal override bool CanTryParse { get { return true; } }

			internal override object TryParse(string value, out bool succeeded)
			{
				ulong result;
				succeeded = ulong.TryParse(value, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out result);
				return result;
			}

			public override object Parse(string value)
			{
				return ulong.Parse(value, NumberStyles.Integer, NumberFormatInfo.InvariantInfo);
			}

			public override string Serialize(object instance)
			{
				return ((ulong)instance).ToString(NumberFormatInfo.InvariantInfo);
			}
		}
	}
}

/*
 * Registers System.UInt32 under its predefined id with an invariant-culture serializer.
 * NumberStyles.Integer allows surrounding whitespace and a sign. Negative text such as "-1", or
 * anything above 4294967295, makes Parse throw OverflowException, while TryParse reports failure
 * and returns a boxed 0.
 */
using System;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;

namespace FENLEVIA.Karvonite.PredefinedTypes
{
	internal sealed class UInt32PredefinedType : PredefinedType
	{
		internal UInt32PredefinedType()
			: base(PredefinedTypeInfo.UInt32Id, "System.UInt32", "mscorlib")
		{
			this.SetTypeSerializer(new Serializer());
		}

		private sealed class Serializer : TypeSerializer
		{
			internal Serializer()
				: base(typeof(uint))
			{
			}

			internal override bool CanTryParse { get { return true; } }

			internal override object TryParse(string value, out bool succeeded)
			{
				uint result;
				succeeded = uint.TryParse(value, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out result);
				return result;
			}

			public override object Parse(string value)
			{
				return uint.Parse(value, NumberStyles.Integer, NumberFormatInfo.InvariantInfo);
			}

			public override string Serialize(object instance)
			{
				return ((uint)instance).ToString(NumberFormatInfo.InvariantInfo);
			}
		}
	}
}

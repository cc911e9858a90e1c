/*
 * Registers System.Int16 under its predefined id with an invariant-culture serializer.
 * NumberStyles.Integer allows surrounding whitespace and a leading sign. Text outside -32768 to
 * 32767, such as "40000", makes Parse throw OverflowException, while TryParse reports failure and
 * returns a boxed 0.
 */
using System;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;

namespace FENLEVIA.Karvonite.PredefinedTypes
{
	internal sealed class Int16PredefinedType : PredefinedType
	{
		internal Int16PredefinedType()
			: base(PredefinedTypeInfo.Int16Id, "System.Int16", "mscorlib")
		{
			this.SetTypeSerializer(new Serializer());
		}

		private sealed class Serializer : TypeSerializer
		{
			internal Serializer()
				: base(typeof(short))
			{
			}

			internal override bool CanTryParse { get { return true; } }

			internal override object TryParse(string value, out bool succeeded)
			{
				short result;
				succeeded = short.TryParse(value, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out result);
				return result;
			}

			public override object Parse(string value)
			{
				return short.Parse(value, NumberStyles.Integer, NumberFormatInfo.InvariantInfo);
			}

			public override string Serialize(object instance)
			{
				return ((short)instance).ToString(NumberFormatInfo.InvariantInfo);
			}
		}
	}
}

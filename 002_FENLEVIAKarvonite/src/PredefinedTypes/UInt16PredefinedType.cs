/*
 * Describes the UInt16 predefined type to the persistence runtime and attaches a serializer that
 * turns ushort values into text and back, always with the invariant number format, so the text
 * reads the same under any culture.
 */
using System;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;

namespace FENLEVIA.Karvonite.PredefinedTypes
{
	internal sealed class UInt16PredefinedType : PredefinedType
	{
		internal UInt16PredefinedType()
			: base(PredefinedTypeInfo.UInt16Id, "System.UInt16", "mscorlib")
		{
			this.SetTypeSerializer(new Serializer());
		}

		private sealed class Serializer : TypeSerializer
		{
			internal Serializer()
				: base(typeof(ushort))
			{
			}

			internal override bool CanTryParse { get { return true; } }

			/// <summary>
			/// On bad or out-of-range text, such as "70000", succeeded is false and the returned
			/// box holds 0.
			/// </summary>
			internal override object TryParse(string value, out bool succeeded)
			{
				ushort result;
				succeeded = ushort.TryParse(value, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out result);
				return result;
			}

			public override object Parse(string value)
			{
				return ushort.Parse(value, NumberStyles.Integer, NumberFormatInfo.InvariantInfo);
			}

			/// <summary>
			/// The unboxing cast needs a boxed ushort; a boxed int of the same value throws
			/// InvalidCastException.
			/// </summary>
			public override string Serialize(object instance)
			{
				return ((ushort)instance).ToString(NumberFormatInfo.InvariantInfo);
			}
		}
	}
}

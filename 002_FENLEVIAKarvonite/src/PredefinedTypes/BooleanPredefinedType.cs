/*
 * Registers System.Boolean under its predefined id with a serializer. Serialize writes "True" or
 * "False". Parse and TryParse accept either word in any case with surrounding whitespace, and
 * TryParse returns a boxed false when it fails.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace FENLEVIA.Karvonite.PredefinedTypes
{
	internal sealed class BooleanPredefinedType : PredefinedType
	{
		internal BooleanPredefinedType()
			: base(PredefinedTypeInfo.BooleanId, "System.Boolean", "mscorlib")
		{
			this.SetTypeSerializer(new Serializer());
		}

		private sealed class Serializer : TypeSerializer
		{
			internal Serializer()
				: base(typeof(bool))
			{
			}

			internal override bool CanTryParse { get { return true; } }

			internal override object TryParse(string value, out bool succeeded)
			{
				bool result;
				succeeded = bool.TryParse(value, out result);
				return result;
			}

			public override object Parse(string value)
			{
				return bool.Parse(value);
			}

			public override string Serialize(object instance)
			{
				return ((bool)instance).ToString();
			}
		}
	}
}

using System;
using System.Globalization;

using FENLEVIA.Karvonite.PersistenceBoundaries;

namespace FENLEVIA.Karvonite.PredefinedTypes
{
	/// <summary>
	/// Provides methods to serialize and de-serialize instances of the system decimal 
	/// type.
	/// </summary>
	internal sealed class DecimalPredefinedType : PredefinedType
	{
		#region Fileds
		const string PersistentName = "System.Decimal";
		#endregion

		#region Constructors
		internal DecimalPredefinedType()
			: base(PredefinedTypeInfo.DecimalId, PersistentName, "mscorlib")
		{
			base.SetTypeSerializer(new Serializer());
		}
		#endregion

		#region Serializer class
		/// <summary>
		/// The <b>Serializer</b> class provides methods to serialize and 
		/// de-serialize instances of the decimal structure.
		/// </summary>
		sealed class Serializer : TypeSerializer
		{
			#region Constructors
			internal Serializer()
				: base(typeof(decimal))
			{
			}
			#endregion

			internal override bool CanTryParse { get { return true; } }

			/// <summary>
			/// NumberStyles.Number allows thousands separators, so "1,234.5" parses here.
			/// </summary>
			internal override object TryParse(string value, out bool succeeded)
			{
				decimal result;
				succeeded = decimal.TryParse(value, NumberStyles.Number,
					NumberFormatInfo.InvariantInfo, out result);
				return result;
			}

			public override object Parse(string value)
			{
				// The default style also allows thousands separators.
				return decimal.Parse(value, NumberFormatInfo.InvariantInfo);
			}

			/// <summary>
			/// Serializes an object instance of type decimal
			/// into its string representation.
			/// </summary>
			/// <param name="instance">An instance of type decimal</param>
			public override string Serialize(object instance)
			{
				decimal value = (decimal)instance;
				// Trailing zeros are kept, so 1.50m is written as "1.50".
				return value.ToString(NumberFormatInfo.InvariantInfo);
			}
		}
		#endregion
	}
}

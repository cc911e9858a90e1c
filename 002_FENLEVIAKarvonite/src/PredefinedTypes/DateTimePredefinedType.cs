using System;
using System.Globalization;

namespace FENLEVIA.Karvonite.PredefinedTypes
{
	/// <summary>
	/// Provides methods to serialize and de-serialize instances of the <see cref="System.DateTime"/> 
	/// structure.
	/// </summary>
	internal sealed class DateTimePredefinedType : PredefinedType
	{
		#region Fileds
		/// <summary>
		/// Stored as the tick count, so the DateTimeKind is not kept.
		/// </summary>
		const string PersistentName = "System.DateTime";
		#endregion

		#region Constructors
		internal DateTimePredefinedType()
			: base(PredefinedTypeInfo.DateTimeId, PersistentName, "mscorlib")
		{
			base.SetTypeSerializer(new Serializer());
		}
		#endregion

		#region Serializer class
		/// <summary>
		/// The <b>Serializer</b> class provides methods to serialize and 
		/// de-serialize instances of the <see cref="DateTime"/> structure.
		/// </summary>
		sealed class Serializer : TypeSerializer
		{
			#region Constructors
			internal Serializer()
				: base(typeof(DateTime))
			{
			}
			#endregion

			internal override bool CanTryParse { get { return true; } }

			/// <summary>
			/// On failure, a text that is no tick count of a DateTime included, the returned value
			/// is DateTime with 0 ticks and the caller must check succeeded.
			/// </summary>
			internal override object TryParse(string value, out bool succeeded)
			{
				long l;
				succeeded = long.TryParse(
					value, NumberStyles.Integer, NumberFormatInfo.InvariantInfo,
					out l) && l >= DateTime.MinValue.Ticks && l <= DateTime.MaxValue.Ticks;
				return new DateTime(succeeded ? l : 0);
			}

			public override object Parse(string value)
			{
				long l = long.Parse(value, NumberStyles.Integer, NumberFormatInfo.InvariantInfo);
				return new DateTime(l);
			}

			/// <summary>
			/// 1 tick is 100 ns; for example 0001-01-01 00:00:01 is written as 10000000.
			/// </summary>
			public override string Serialize(object instance)
			{
				DateTime value = (DateTime)instance;
				return value.Ticks.ToString(NumberFormatInfo.InvariantInfo);
			}
		}
		#endregion
	}
}

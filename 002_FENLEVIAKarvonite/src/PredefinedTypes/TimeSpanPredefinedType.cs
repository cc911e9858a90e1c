using System;

namespace FENLEVIA.Karvonite.PredefinedTypes
{
	/// <summary>
	/// Provides methods to serialize and deserialize registered TimeSpan 
	/// objects.
	/// </summary>
	internal sealed class TimeSpanPredefinedType : PredefinedType
	{
		#region Fileds
		const string PersistentName = "System.TimeSpan";
		#endregion

		#region Constructors
		internal TimeSpanPredefinedType()
			: base(PredefinedTypeInfo.TimeSpanId, PersistentName, "mscorlib")
		{
			base.SetTypeSerializer(new Serializer());
		}
		#endregion

		#region Serializer class
		/// <summary>
		/// The <b>Serializer</b> class provides methods to serialize and 
		/// deserialize instances of the <see cref="TimeSpan"/> struct.
		/// </summary>
		sealed class Serializer : TypeSerializer
		{
			#region Constructors
			internal Serializer()
				: base(typeof(TimeSpan))
			{
			}
			#endregion

			internal override bool CanTryParse { get { return true; } }

			internal override object TryParse(string value, out bool succeeded)
			{
				TimeSpan result;
				// Parses with the current culture, the same culture ToString uses when writing.
				succeeded = TimeSpan.TryParse(value, out result);
				// On failure the result is TimeSpan.Zero.
				return result;
			}

			public override object Parse(string value)
			{
				return TimeSpan.Parse(value);
			}

			/// <summary>
			/// Serializes an object instance of type <see cref="TimeSpan"/>
			/// into its string representation.
			/// </summary>
			/// <param name="instance">An instance of type <see cref="TimeSpan"/>.</param>
			public override string Serialize(object instance)
			{
				TimeSpan value = (TimeSpan)instance;
				// Uses the constant "c" format, such as "1.02:03:04.5000000" for 1 day, 2 h, 3
				// min, 4.5 s.
				return value.ToString();
			}
		}
		#endregion
	}
}

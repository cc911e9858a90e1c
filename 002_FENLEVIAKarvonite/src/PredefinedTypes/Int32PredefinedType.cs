using System;
using System.Globalization;

namespace FENLEVIA.Karvonite.PredefinedTypes
{
	/// <summary>
	/// Provides methods to serialize and de-serialize instances of the <see cref="System.Int32"/> 
	/// structure.
	/// </summary>
	internal sealed class Int32PredefinedType : PredefinedType
	{
		#region Fileds
		const string PersistentName = "System.Int32";
		#endregion

		#region Constructors
		internal Int32PredefinedType()
			: base(PredefinedTypeInfo.Int32Id, PersistentName, "mscorlib")
		{
			base.SetTypeSerializer(new Serializer());
		}
		#endregion

		#region Serializer class
		/// <summary>
		/// The <b>Serializer</b> class provides methods to serialize and 
		/// de-serialize instances of the <see cref="Int32"/> structure.
		/// </summary>
		sealed class Serializer : TypeSerializer
		{
			#region Constructors
			internal Serializer()
				: base(typeof(int))
			{
			}
			#endregion

			/// <summary>
			/// Writing and both parse methods all use the invariant culture, so files read the same
			/// on any machine.
			/// </summary>
			internal override bool CanTryParse { get { return true; } }

			internal override object TryParse(string value, out bool succeeded)
			{
				int result;
				succeeded = int.TryParse(
					value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
				// On failure the result is 0.
				return result;
			}

			public override object Parse(string value)
			{
				return int.Parse(value, NumberStyles.Integer, NumberFormatInfo.InvariantInfo);
			}

			/// <summary>
			/// Serializes an object instance of type <see cref="Int32"/>.
			/// </summary>
			/// <param name="instance">An instance of type <see cref="Int32"/>.</param>
			public override string Serialize(object instance)
			{
				// Throws InvalidCastException unless the boxed value is exactly int.
				int i = (int)instance;
				return i.ToString(NumberFormatInfo.InvariantInfo);
			}
		}
		#endregion
	}
}

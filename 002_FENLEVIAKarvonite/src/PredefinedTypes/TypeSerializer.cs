using System;

namespace FENLEVIA.Karvonite.PredefinedTypes
{
	/// <summary>
	/// Declaring an abstract class.
	/// </summary>
	internal abstract class TypeSerializer
	{
		readonly Type persistentType;

		protected TypeSerializer(Type persistentType)
		{
			if (persistentType == null)
				throw new ArgumentNullException("persistentType");

			this.persistentType = persistentType;
		}

		/// <summary>
		/// Converts a string into an object.
		/// </summary>
		public abstract object Parse(string value);

		/// <summary>
		/// Converts an object into a string.
		/// </summary>
		public abstract string Serialize(object instance);

		/// <summary>
		/// Returns <b>true</b> if the serializer supports the TryParse method; otherwise returns <b>false</b>.
		/// </summary>
		internal virtual bool CanTryParse { get { return false; } }

		/// <summary>
		/// When overridden in a derived class, converts a string into an object if the convertion was successful; 
		/// otherwise an exception with type <see cref="NotSupportedException"/> would be thrown.
		/// </summary>
		/// <param name="value">The string to be converted.</param>
		/// <param name="succeeded">A flag that indicates whether the convertion was successful or not.</param>
		/// <returns>The converted object.</returns>
		internal virtual object TryParse(
			string value, out bool succeeded)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Gets the <see cref="Type"/> of the corresponding persistent type.
		/// </summary>
		public Type PersistentType { get { return this.persistentType; } }
	}
}

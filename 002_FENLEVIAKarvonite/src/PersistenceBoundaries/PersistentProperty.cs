/*
 * Binds a property node of the model to the property of the same Name on the declaring type,
 * rejecting the node when no such property exists or when CanBePersistentProperty gives any reason
 * other than None. The property type is recorded for the later Initialize call, and GetValue and
 * SetValue then read and write the value by reflection.
 */
using System.Globalization;
using System.Reflection;
using System.Xml;

namespace FENLEVIA.Karvonite.PersistenceBoundaries
{
	/// <summary>
	/// Describes a persistent property of a <see cref="PersistentType"/> element.
	/// </summary>
	public sealed class PersistentProperty : PersistentDataMember
	{
		#region Fields
		private readonly PropertyInfo propertyInfo;
		#endregion

		#region Constructors
		internal PersistentProperty(PersistentType declaringType, XmlNode propertyNode)
			: base(declaringType, propertyNode)
		{
			this.propertyInfo = declaringType.PersistableType.GetProperty(this.Name);
			if (propertyInfo == null)
				throw new PersistenceModelException(string.Format(
					CultureInfo.InvariantCulture,
					"The type '{0}' does not contain a property named '{1}'. Check the persistence model.",
					declaringType.PersistableType.FullName, this.Name));

			if (PersistenceModelHelper.CanBePersistentProperty(propertyInfo) != PersistentPropertyRejectReason.None)
				throw new PersistenceModelException(string.Format(
					CultureInfo.InvariantCulture, "The property '{0}' is not valid. Check the persistence model.", propertyInfo.Name));

			// Must happen here: Initialize, run later by PersistenceModel, decides the member's
			// kind from this type.
			SetPersistableType(this.propertyInfo.PropertyType);
		}
		#endregion

		#region Methods

		internal override object GetValue(object instance)
		{
			return this.propertyInfo.GetValue(instance, null);
		}

		internal override void SetValue(object instance, object value)
		{
			// For a property without a setter, the value is dropped without error.
			if (this.propertyInfo.CanWrite)
				this.propertyInfo.SetValue(instance, value, null);
		}
		#endregion
	}
}

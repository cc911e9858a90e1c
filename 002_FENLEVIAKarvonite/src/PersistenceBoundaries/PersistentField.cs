/*
 * Binds a model field entry to the field of that name declared on the owning type and reads and
 * writes it through reflection. The constructor throws PersistenceModelException when the field is
 * absent or PersistenceModelHelper gives a reject reason. Otherwise it records the field's type as
 * the member's persistable type.
 */
using System.Globalization;
using System.Reflection;
using System.Xml;

namespace FENLEVIA.Karvonite.PersistenceBoundaries
{
	/// <summary>
	/// Defines a field for persistence.
	/// </summary>
	public sealed class PersistentField : PersistentDataMember
	{
		private readonly FieldInfo fieldInfo;

		internal PersistentField(PersistentType declaringType, XmlNode fieldNode)
			: base(declaringType, fieldNode)
		{
			// Looks the field up by name only on the declaring type, so the model must list a
			// field under the type that declares it.
			fieldInfo = PersistenceModelHelper.GetDeclaredField(declaringType.PersistableType, this.Name);
			if (fieldInfo == null)
			{
				throw new PersistenceModelException(
					string.Format(
						CultureInfo.InvariantCulture,
						"The type '{0}' does not contain a field named '{1}'. Check the persistence model.",
						declaringType.PersistableType.FullName,
						this.Name));
			}

			// Any reason other than None rejects the field. The message names the field but not
			// the reason.
			PersistentFieldRejectReason fieldCanBePersistentError = PersistenceModelHelper.CanBePersistentField(this.fieldInfo);
			if (fieldCanBePersistentError != PersistentFieldRejectReason.None)
			{
				throw new PersistenceModelException(
					string.Format(
						CultureInfo.InvariantCulture,
						"The field '{0}' is not valid. Check the persistence model.",
						this.fieldInfo.Name));
			}
			SetPersistableType(this.fieldInfo.FieldType);
		}

		/// <summary>
		/// instance is the owning object. For a struct it is the boxed value, so SetValue changes
		/// that box.
		/// </summary>
		internal override object GetValue(object instance)
		{
			return fieldInfo.GetValue(instance);
		}

		internal override void SetValue(object instance, object value)
		{
			fieldInfo.SetValue(instance, value);
		}
	}
}

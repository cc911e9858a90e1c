using System.Xml;

using FENLEVIA.Karvonite;

namespace FENLEVIA.Karvonite.PersistenceBoundaries
{
	/// <summary>
	/// Provides the base class for all elements that are part of a PersistenceModel element.
	/// </summary>
	public abstract class PersistenceModelMember
	{
		#region Fields
		private readonly int id;
		private readonly string name;
		private readonly PersistenceModel persistenceModel;
		#endregion

		#region Constructors
		internal PersistenceModelMember(PersistenceModel model, XmlNode node)
		{
			this.persistenceModel = model;
			// Id and Name attributes must be present; a missing one throws before the member is
			// registered.
			this.id = XmlConvert.ToInt32(node.Attributes["Id"].Value);
			this.name = node.Attributes["Name"].Value;
			// Registration happens inside the base constructor, so a duplicate Id in the model
			// document throws here, before the derived constructor body runs.
			model.RegisterElement(this);
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets the Id of this PersistenceModelEntry.
		/// </summary>
		public int Id { get { return id; } }

		/// <summary>
		/// Gets the Name of this PersistenceModelEntry.
		/// </summary>
		public string Name { get { return name; } }

		/// <summary>
		/// Gets the PersistenceModel to which this PersistenceModelEntry belongs.
		/// </summary>
		public PersistenceModel PersistenceModel { get { return persistenceModel; } }
		#endregion
	}
}

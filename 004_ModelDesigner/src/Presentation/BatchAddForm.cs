using System.Drawing;
using System.Windows.Forms;
using FENLEVIA.Karvonite.Modeling;
using ModelDesigner.Documents;
using IDE = ModelDesigner.Properties.IDEConfiguration;

namespace ModelDesigner.Presentation
{
	/// <summary>
	/// Batch Add: lists the type's fields and properties that the model does not hold yet, and
	/// adds the checked ones.
	/// </summary>
	public class BatchAddForm : DialogForm<BatchAddForm>
	{
		private TypeElement typeElement;
		private Label lblType;
		private ListView lvMembers = new ListView();

		public BatchAddForm()
		{
			Text = "Batch Add Persistent Data Members";
			ClientSize = new Size(400, 320);

			lblType = AddLabel("", 12, 12, 376, 16);
			lvMembers.CheckBoxes = true;
			lvMembers.View = View.Details;
			lvMembers.FullRowSelect = true;
			lvMembers.Columns.Add("Name", 240);
			lvMembers.Columns.Add("Kind", 100);
			lvMembers.SetBounds(12, 30, 376, 240);
			Controls.Add(lvMembers);
			CancelButton = AddButton("Cancel", DialogResult.Cancel);
			AcceptButton = AddButton("Add", DialogResult.OK);
		}

		/// <summary>
		/// The number of members left to add.
		/// </summary>
		internal int ItemCount
		{
			get { return lvMembers.Items.Count; }
		}

		internal TypeElement TypeElement
		{
			get { return typeElement; }
			set
			{
				typeElement = value;
				lblType.Text = string.Format("Check the data members to add to '{0}':", typeElement.DisplayName);

				lvMembers.Items.Clear();
				foreach (IMappedField mappedField in ModelViewDocument.GetRemainingFields(typeElement))
					lvMembers.Items.Add(new ListViewItem(new string[] { mappedField.Name, "Field" })).Tag = mappedField;
				foreach (IMappedProperty mappedProperty in ModelViewDocument.GetRemainingProperties(typeElement))
					lvMembers.Items.Add(new ListViewItem(new string[] { mappedProperty.Name, "Property" })).Tag = mappedProperty;
			}
		}

		/// <summary>
		/// Adds the checked members to the type.
		/// </summary>
		internal void AcceptChanges()
		{
			foreach (ListViewItem item in lvMembers.CheckedItems)
			{
				if (item.Tag is IMappedField)
					IDE.Model.AddNewField(typeElement, item.Text);
				else
					IDE.Model.AddNewProperty(typeElement, item.Text);
			}
		}
	}
}

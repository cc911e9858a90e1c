/*
 * Confirms that the user wants a new, empty model. The dialog itself changes nothing; CreateModel
 * gives the caller a fresh Model, with no assemblies, to use once OK is chosen.
 */
using System.Drawing;
using System.Windows.Forms;
using FENLEVIA.Karvonite.Modeling;

namespace ModelDesigner.Presentation
{
	/// <summary>
	/// File > New: confirms and creates a new, empty persistence model.
	/// </summary>
	public class NewModelForm : DialogForm<NewModelForm>
	{
		public NewModelForm()
		{
			Text = "New Persistence Model";
			ClientSize = new Size(360, 100);

			AddLabel("A new, empty persistence model will be created. Add the assemblies that hold its types with Model > Add Assembly.", 12, 12, 336, 40);
			CancelButton = AddButton("Cancel", DialogResult.Cancel);
			AcceptButton = AddButton("OK", DialogResult.OK);
		}

		internal Model CreateModel()
		{
			return new Model();
		}
	}
}

using System.Drawing;
using System.Windows.Forms;

namespace ModelDesigner.Presentation
{
	/// <summary>
	/// Edit > Find: asks for the text to search the model's element names for.
	/// </summary>
	public class FindElementForm : DialogForm<FindElementForm>
	{
		private TextBox tbSearchWhat = new TextBox();

		public FindElementForm()
		{
			Text = "Find Element";
			ClientSize = new Size(340, 90);

			AddLabel("Find what:", 12, 12, 316, 16);
			tbSearchWhat.SetBounds(12, 30, 316, 20);
			Controls.Add(tbSearchWhat);
			CancelButton = AddButton("Cancel", DialogResult.Cancel);
			AcceptButton = AddButton("Find", DialogResult.OK);

			Shown += delegate { tbSearchWhat.SelectAll(); tbSearchWhat.Focus(); };
			// An empty search does not close the dialog with OK.
			FormClosing += delegate(object sender, FormClosingEventArgs e)
			{
				e.Cancel = DialogResult == DialogResult.OK && SearchWhat.Length == 0;
			};
		}

		internal string SearchWhat
		{
			get { return tbSearchWhat.Text.Trim(); }
		}
	}
}

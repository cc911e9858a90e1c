/*
 * Edits the model's ReferencePaths in place: Add and Remove change the collection at once and then
 * refill the list from it, so Close only dismisses the dialog and nothing can be cancelled. Model
 * must be set first, since FillPaths and both handlers read it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FENLEVIA.Karvonite.Modeling;

namespace ModelDesigner.Presentation
{
	/// <summary>
	/// Model > Reference Paths: the folders searched for the assemblies that the model's
	/// assemblies reference.
	/// </summary>
	public class ReferencePathsEditorForm : DialogForm<ReferencePathsEditorForm>
	{
		private Model model;
		private ListBox lbPaths = new ListBox();

		public ReferencePathsEditorForm()
		{
			Text = "Reference Paths";
			ClientSize = new Size(420, 220);

			AddLabel("Folders searched for referenced assemblies:", 12, 12, 396, 16);
			lbPaths.SetBounds(12, 30, 396, 140);
			Controls.Add(lbPaths);
			AcceptButton = CancelButton = AddButton("Close", DialogResult.OK);
			// Buttons are placed right to left in call order, so the layout is Add..., Remove,
			// Close; DialogResult.None keeps these two from closing the dialog.
			AddButton("Remove", DialogResult.None).Click += delegate
			{
				if (lbPaths.SelectedItem != null)
					model.ReferencePaths.Remove((String)lbPaths.SelectedItem);
				FillPaths();
			};
			AddButton("Add...", DialogResult.None).Click += delegate
			{
				FolderBrowserDialog dialog = new FolderBrowserDialog();
				// A cancelled browse or a folder already listed leaves the paths unchanged.
				if (dialog.ShowDialog() == DialogResult.OK && !model.ReferencePaths.Contains(dialog.SelectedPath))
					model.ReferencePaths.Add(dialog.SelectedPath);
				FillPaths();
			};
		}

		internal Model Model
		{
			get { return model; }
			set
			{
				model = value;
				FillPaths();
			}
		}

		private void FillPaths()
		{
			lbPaths.Items.Clear();
			foreach (String path in model.ReferencePaths)
				lbPaths.Items.Add(path);
		}
	}
}

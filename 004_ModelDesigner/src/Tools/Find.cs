using System;
using System.Windows.Forms;
using FENLEVIA.Karvonite.Modeling;
using IDE = ModelDesigner.Properties.IDEConfiguration;

namespace ModelDesigner.Tools
{
	/// <summary>
	/// The Find Results tool: the model's elements whose name holds the searched text. Choosing
	/// one selects it in the model view.
	/// </summary>
	public class Find : IDETool
	{
		private ListView lvResults = new ListView();

		public Find()
		{
			lvResults.Dock = DockStyle.Fill;
			lvResults.View = View.Details;
			lvResults.FullRowSelect = true;
			lvResults.HideSelection = false;
			lvResults.MultiSelect = false;
			lvResults.Columns.Add("Name", 250);
			lvResults.Columns.Add("Kind", 150);
			lvResults.ItemActivate += ItemActivateHandlingMethod;
			Controls.Add(lvResults);

			// DesignMode is not yet set in a constructor; the usage mode is.
			if (System.ComponentModel.LicenseManager.UsageMode != System.ComponentModel.LicenseUsageMode.Designtime)
				IDE.ModelFileClosed += delegate { lvResults.Items.Clear(); };
		}

		/// <summary>
		/// Lists the elements of the open model whose name holds the given text, ignoring case.
		/// </summary>
		public void Search(string what)
		{
			lvResults.Items.Clear();

			if (IDE.Model == null)
				return;

			foreach (ModelElement element in IDE.Model.GetElements(typeof(ModelElement)))
			{
				if (element.DisplayName.IndexOf(what, StringComparison.OrdinalIgnoreCase) < 0)
					continue;

				ListViewItem item = new ListViewItem(new string[] { element.DisplayName, element.Kind });
				item.Tag = element.Id;
				lvResults.Items.Add(item);
			}
		}

		private void ItemActivateHandlingMethod(object sender, EventArgs e)
		{
			if (lvResults.SelectedItems.Count == 0)
				return;

			IDE.DocumentManager.OpenDocument(IDE.ModelView);
			IDE.ModelView.Select((int)lvResults.SelectedItems[0].Tag);
		}
	}
}

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FENLEVIA.Karvonite.Modeling;
using IDE = ModelDesigner.Properties.IDEConfiguration;

namespace ModelDesigner.Tools
{
	/// <summary>
	/// The Properties tool window: the image, kind and name of the client's selection above a
	/// property grid. The name box renames through the client.
	/// </summary>
	public class PropertiesWindow : UserControl
	{
		private IPropertiesWindowClient client;
		private PictureBox pbImage = new PictureBox();
		private Label lblKind = new Label();
		private TextBox tbName = new TextBox();
		private PropertyGrid propertyGrid = new PropertyGrid();

		public PropertiesWindow()
		{
			Panel header = new Panel();
			header.Dock = DockStyle.Top;
			header.Height = 46;

			pbImage.SetBounds(3, 3, 16, 16);
			lblKind.SetBounds(22, 4, 200, 16);
			lblKind.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			tbName.SetBounds(3, 22, 200, 20);
			tbName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			tbName.KeyDown += NameKeyDownHandlingMethod;
			tbName.Leave += delegate { Rename(); };
			header.Controls.AddRange(new Control[] { pbImage, lblKind, tbName });

			propertyGrid.Dock = DockStyle.Fill;
			propertyGrid.PropertyValueChanged += delegate { RefreshHeader(); };

			Controls.Add(propertyGrid);
			Controls.Add(header);

			// DesignMode is not yet set in a constructor; the usage mode is.
			if (System.ComponentModel.LicenseManager.UsageMode != System.ComponentModel.LicenseUsageMode.Designtime)
				IDE.PropertiesWindow = this;
		}

		/// <summary>
		/// The document whose selection is shown. Setting it reads the selection again, even for
		/// the same client.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IPropertiesWindowClient Client
		{
			get { return client; }
			set
			{
				client = value;
				RefreshClientSelection();
			}
		}

		/// <summary>
		/// Shows the description pane of the property grid.
		/// </summary>
		public bool ShowDescription
		{
			get { return propertyGrid.HelpVisible; }
			set { propertyGrid.HelpVisible = value; }
		}

		/// <summary>
		/// Reads the values of the shown objects again.
		/// </summary>
		public void RefreshProperties()
		{
			propertyGrid.Refresh();
			RefreshHeader();
		}

		/// <summary>
		/// Reads the client's selection again.
		/// </summary>
		public void RefreshClientSelection()
		{
			object[] objects = client == null ? null : client.GetSelectedObjects();
			propertyGrid.SelectedObjects = objects ?? new object[0];
			RefreshHeader();
		}

		private object SelectedObject
		{
			get { return propertyGrid.SelectedObjects.Length == 1 ? propertyGrid.SelectedObjects[0] : null; }
		}

		private void NameKeyDownHandlingMethod(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
				Rename();
			else if (e.KeyCode == Keys.Escape)
				RefreshHeader();
			else
				return;

			e.Handled = e.SuppressKeyPress = true;
		}

		private void RefreshHeader()
		{
			object obj = SelectedObject;

			pbImage.Image = obj == null ? null : client.GetImage(obj);
			lblKind.Text = obj == null ? "" : client.GetObjectKind(obj);
			tbName.Text = obj == null ? "" : client.GetObjectName(obj);
			tbName.ReadOnly = obj == null || !client.CanRename(obj);
		}

		private void Rename()
		{
			object obj = SelectedObject;
			if (obj == null || tbName.ReadOnly || tbName.Text == client.GetObjectName(obj))
				return;

			try
			{
				client.Rename(tbName.Text);
				propertyGrid.Refresh();
			}
			catch (InvalidNameException ex)
			{
				Dialogs.ShowError(ex.Message);
			}

			RefreshHeader();
		}
	}
}

using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using ModelDesigner.Properties;

namespace ModelDesigner.Tools
{
    partial class ErrorList
    {
        private System.ComponentModel.IContainer components;
        private ToolStrip toolStrip1;
        private ToolStripButton tsbErrors;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton tsbWarnings;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton tsbMessages;
        private DataGridView dataGridView1;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem tsmiSelectOnModelView;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripMenuItem tsmiShowErrorHelp;
        private DataGridViewImageColumn Image;
        private DataGridViewTextBoxColumn Index;
        private DataGridViewTextBoxColumn ErrorNumber;
        private DataGridViewTextBoxColumn Description;
        private ToolStripButton tsbShowErrorHelp;
        private ToolStripSeparator toolStripSeparator3;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ErrorList));
            DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle5 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle6 = new DataGridViewCellStyle();
            toolStrip1 = new ToolStrip();
            tsbErrors = new ToolStripButton();
            toolStripSeparator1 = new ToolStripSeparator();
            tsbWarnings = new ToolStripButton();
            toolStripSeparator2 = new ToolStripSeparator();
            tsbMessages = new ToolStripButton();
            toolStripSeparator3 = new ToolStripSeparator();
            tsbShowErrorHelp = new ToolStripButton();
            dataGridView1 = new DataGridView();
            Image = new DataGridViewImageColumn();
            Index = new DataGridViewTextBoxColumn();
            ErrorNumber = new DataGridViewTextBoxColumn();
            Description = new DataGridViewTextBoxColumn();
            contextMenuStrip1 = new ContextMenuStrip(components);
            tsmiSelectOnModelView = new ToolStripMenuItem();
            toolStripSeparator4 = new ToolStripSeparator();
            tsmiShowErrorHelp = new ToolStripMenuItem();
            toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dataGridView1).BeginInit();
            contextMenuStrip1.SuspendLayout();
            SuspendLayout();
            // 
            // toolStrip1
            // 
            toolStrip1.GripStyle = ToolStripGripStyle.Hidden;
            toolStrip1.Items.AddRange(new ToolStripItem[] { tsbErrors, toolStripSeparator1, tsbWarnings, toolStripSeparator2, tsbMessages, toolStripSeparator3, tsbShowErrorHelp });
            toolStrip1.Location = new Point(0, 0);
            toolStrip1.Name = "toolStrip1";
            toolStrip1.Padding = new Padding(3, 0, 1, 0);
            toolStrip1.Size = new Size(481, 25);
            toolStrip1.TabIndex = 3;
            toolStrip1.Text = "toolStrip1";
            // 
            // tsbErrors
            // 
            tsbErrors.Checked = true;
            tsbErrors.CheckState = CheckState.Checked;
            tsbErrors.Image = Resources.ModelError;
            tsbErrors.ImageTransparentColor = Color.Magenta;
            tsbErrors.Name = "tsbErrors";
            tsbErrors.Size = new Size(57, 22);
            tsbErrors.Text = "Errors";
            tsbErrors.Click += tsbErrors_Click;
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new Size(6, 25);
            // 
            // tsbWarnings
            // 
            tsbWarnings.Checked = true;
            tsbWarnings.CheckState = CheckState.Checked;
            tsbWarnings.Image = Resources.ModelWarning;
            tsbWarnings.ImageTransparentColor = Color.Magenta;
            tsbWarnings.Name = "tsbWarnings";
            tsbWarnings.Size = new Size(77, 22);
            tsbWarnings.Text = "Warnings";
            tsbWarnings.Click += tsbErrors_Click;
            // 
            // toolStripSeparator2
            // 
            toolStripSeparator2.Name = "toolStripSeparator2";
            toolStripSeparator2.Size = new Size(6, 25);
            // 
            // tsbMessages
            // 
            tsbMessages.Checked = true;
            tsbMessages.CheckState = CheckState.Checked;
            tsbMessages.Image = Resources.ModelHint;
            tsbMessages.ImageTransparentColor = Color.Magenta;
            tsbMessages.Name = "tsbMessages";
            tsbMessages.Size = new Size(78, 22);
            tsbMessages.Text = "Messages";
            tsbMessages.Click += tsbErrors_Click;
            // 
            // toolStripSeparator3
            // 
            toolStripSeparator3.Name = "toolStripSeparator3";
            toolStripSeparator3.Size = new Size(6, 25);
            // 
            // tsbShowErrorHelp
            // 
            tsbShowErrorHelp.Image = Resources.ErrorHelp;
            tsbShowErrorHelp.ImageTransparentColor = Color.Magenta;
            tsbShowErrorHelp.Name = "tsbShowErrorHelp";
            tsbShowErrorHelp.Size = new Size(80, 22);
            tsbShowErrorHelp.Text = "Error Help";
            tsbShowErrorHelp.ToolTipText = "Show Error Help";
            tsbShowErrorHelp.Click += tsmiShowErrorHelp_Click;
            // 
            // dataGridView1
            // 
            dataGridView1.AllowUserToAddRows = false;
            dataGridView1.AllowUserToDeleteRows = false;
            dataGridView1.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCellsExceptHeaders;
            dataGridView1.BackgroundColor = SystemColors.Window;
            dataGridView1.BorderStyle = BorderStyle.None;
            dataGridView1.Columns.AddRange(new DataGridViewColumn[] { Image, Index, ErrorNumber, Description });
            dataGridView1.ContextMenuStrip = contextMenuStrip1;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = SystemColors.Window;
            dataGridViewCellStyle1.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewCellStyle1.ForeColor = SystemColors.ControlText;
            dataGridViewCellStyle1.FormatProvider = new CultureInfo("en-US");
            dataGridViewCellStyle1.SelectionBackColor = SystemColors.Control;
            dataGridViewCellStyle1.SelectionForeColor = SystemColors.ControlText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
            dataGridView1.DefaultCellStyle = dataGridViewCellStyle1;
            dataGridView1.Dock = DockStyle.Fill;
            dataGridView1.GridColor = SystemColors.ControlLight;
            dataGridView1.Location = new Point(0, 25);
            dataGridView1.MultiSelect = false;
            dataGridView1.Name = "dataGridView1";
            dataGridView1.ReadOnly = true;
            dataGridView1.RowHeadersVisible = false;
            dataGridViewCellStyle2.FormatProvider = new CultureInfo("en-US");
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.True;
            dataGridView1.RowsDefaultCellStyle = dataGridViewCellStyle2;
            dataGridView1.RowTemplate.ReadOnly = true;
            dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridView1.ShowEditingIcon = false;
            dataGridView1.Size = new Size(481, 207);
            dataGridView1.StandardTab = true;
            dataGridView1.TabIndex = 4;
            dataGridView1.Text = "dataGridView1";
            dataGridView1.SortCompare += dataGridView1_SortCompare;
            dataGridView1.CellDoubleClick += dataGridView1_CellDoubleClick;
            dataGridView1.CellClick += dataGridView1_CellClick;
            // 
            // Image
            // 
            Image.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.TopCenter;
            dataGridViewCellStyle3.FormatProvider = new CultureInfo("en-US");
            dataGridViewCellStyle3.NullValue = resources.GetObject("dataGridViewCellStyle7.NullValue");
            Image.DefaultCellStyle = dataGridViewCellStyle3;
            Image.FillWeight = 3F;
            Image.Frozen = true;
            Image.HeaderText = "";
            Image.Name = "Image";
            Image.ReadOnly = true;
            Image.Resizable = DataGridViewTriState.False;
            Image.SortMode = DataGridViewColumnSortMode.Automatic;
            Image.Width = 20;
            // 
            // Index
            // 
            Index.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            dataGridViewCellStyle4.Alignment = DataGridViewContentAlignment.TopRight;
            dataGridViewCellStyle4.FormatProvider = new CultureInfo("en-US");
            Index.DefaultCellStyle = dataGridViewCellStyle4;
            Index.Frozen = true;
            Index.HeaderText = "";
            Index.MinimumWidth = 30;
            Index.Name = "Index";
            Index.ReadOnly = true;
            Index.Resizable = DataGridViewTriState.False;
            Index.Width = 30;
            // 
            // ErrorNumber
            // 
            ErrorNumber.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            dataGridViewCellStyle5.Alignment = DataGridViewContentAlignment.TopRight;
            dataGridViewCellStyle5.FormatProvider = new CultureInfo("en-US");
            ErrorNumber.DefaultCellStyle = dataGridViewCellStyle5;
            ErrorNumber.Frozen = true;
            ErrorNumber.HeaderText = "#";
            ErrorNumber.MinimumWidth = 30;
            ErrorNumber.Name = "ErrorNumber";
            ErrorNumber.ReadOnly = true;
            ErrorNumber.Width = 30;
            // 
            // Description
            // 
            Description.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Description.DataPropertyName = "Message";
            dataGridViewCellStyle6.Alignment = DataGridViewContentAlignment.TopLeft;
            dataGridViewCellStyle6.FormatProvider = new CultureInfo("en-US");
            Description.DefaultCellStyle = dataGridViewCellStyle6;
            Description.FillWeight = 50F;
            Description.HeaderText = "Description";
            Description.MinimumWidth = 50;
            Description.Name = "Description";
            Description.ReadOnly = true;
            // 
            // contextMenuStrip1
            // 
            contextMenuStrip1.Items.AddRange(new ToolStripItem[] { tsmiShowErrorHelp, toolStripSeparator4, tsmiSelectOnModelView });
            contextMenuStrip1.Name = "contextMenuStrip1";
            contextMenuStrip1.Size = new Size(188, 54);
            // 
            // tsmiSelectOnModelView
            // 
            tsmiSelectOnModelView.Image = Resources.SelectOnModelView;
            tsmiSelectOnModelView.Name = "tsmiSelectOnModelView";
            tsmiSelectOnModelView.Size = new Size(187, 22);
            tsmiSelectOnModelView.Text = "Select on Model View";
            tsmiSelectOnModelView.Click += tsmiSelectOnModelView_Click;
            // 
            // toolStripSeparator4
            // 
            toolStripSeparator4.Name = "toolStripSeparator4";
            toolStripSeparator4.Size = new Size(184, 6);
            // 
            // tsmiShowErrorHelp
            // 
            tsmiShowErrorHelp.Image = Resources.ErrorHelp;
            tsmiShowErrorHelp.Name = "tsmiShowErrorHelp";
            tsmiShowErrorHelp.Size = new Size(187, 22);
            tsmiShowErrorHelp.Text = "Show Error Help";
            tsmiShowErrorHelp.Click += tsmiShowErrorHelp_Click;
            // 
            // ErrorList
            // 
            AutoScaleDimensions = new SizeF(7F, 14F);
            Controls.Add(dataGridView1);
            Controls.Add(toolStrip1);
            Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Name = "ErrorList";
            Size = new Size(481, 232);
            toolStrip1.ResumeLayout(false);
            toolStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)dataGridView1).EndInit();
            contextMenuStrip1.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}

namespace ModelDesigner.Documents
{
    public partial class ModelViewDocument
    {
        enum ImageIndex
        {
            BrokenImage = 0,
            Model = 1,
            SystemAssembly = 2,
            Assembly = 3,
            UnavailableAssembly = 4,
            Namespace = 5,
            UnavailableNamespace = 6,
            PublicClass = 7,
            InternalClass = 8,
            UnavailableClass = 9,
            PublicStruct = 10,
            InternalStruct = 11,
            UnavailableStruct = 12,
            PrivateField = 13,
            ProtectedField = 14,
            InternalField = 15,
            PublicField = 16,
            UnavailableField = 17,
            PrivateProperty = 18,
            ProtectedProperty = 19,
            InternalProperty = 20,
            PublicProperty = 21,
            UnavailableProperty = 22,
            References = 23,
            ReferencedAssembly = 24,
            UnavailableReferenceAssembly = 25,
            Message = 26,
            Warning = 27,
            Error = 28,
        }

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ModelViewDocument));
            this.tvModelView = new ModelDesigner.Tools.TreeViewEx();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.imageList2 = new System.Windows.Forms.ImageList(this.components);
            this.cmsModelView = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiAddAssembly = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddNamespace = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddClass = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddStruct = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddField = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddProperty = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiBatchAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiShowErrorHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiRename = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiPromoteToField = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiPromoteToProperty = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiGoToBaseClass = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiGoToDerivedClass = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiProperties = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.tsbDisplayName = new System.Windows.Forms.ToolStripButton();
            this.tsbDisplayNameAndType = new System.Windows.Forms.ToolStripButton();
            this.tsbDisplayFullSignature = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.tscomboLanguage = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbAddAssembly = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbRefresh = new System.Windows.Forms.ToolStripButton();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.cmsModelView.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tvModelView
            // 
            this.tvModelView.AllowDrop = true;
            this.tvModelView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvModelView.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tvModelView.HideSelection = false;
            this.tvModelView.ImageIndex = 0;
            this.tvModelView.ImageList = this.imageList1;
            this.tvModelView.ItemHeight = 19;
            this.tvModelView.Location = new System.Drawing.Point(0, 25);
            this.tvModelView.Name = "tvModelView";
            this.tvModelView.SelectedImageIndex = 0;
            this.tvModelView.ShowNodeToolTips = true;
            this.tvModelView.Size = new System.Drawing.Size(879, 623);
            this.tvModelView.StateImageList = this.imageList2;
            this.tvModelView.TabIndex = 0;
            this.tvModelView.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.tvModelView_AfterCollapse);
            this.tvModelView.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.tvModelView_AfterLabelEdit);
            this.tvModelView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tvModelView_MouseUp);
            this.tvModelView.Enter += new System.EventHandler(this.tvModelView_Enter);
            this.tvModelView.DragDrop += new System.Windows.Forms.DragEventHandler(this.tvModelView_DragDrop);
            this.tvModelView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvModelView_AfterSelect);
            this.tvModelView.MouseMove += new System.Windows.Forms.MouseEventHandler(this.tvModelView_MouseMove);
            this.tvModelView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tvModelView_MouseDown);
            this.tvModelView.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.tvModelView_BeforeLabelEdit);
            this.tvModelView.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.tvModelView_BeforeSelect);
            this.tvModelView.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.tvModelView_AfterExpand);
            this.tvModelView.DragOver += new System.Windows.Forms.DragEventHandler(this.tvModelView_DragOver);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "");
            this.imageList1.Images.SetKeyName(1, "");
            this.imageList1.Images.SetKeyName(2, "SystemAssembly.png");
            this.imageList1.Images.SetKeyName(3, "");
            this.imageList1.Images.SetKeyName(4, "UnavailableAssembly_.png");
            this.imageList1.Images.SetKeyName(5, "");
            this.imageList1.Images.SetKeyName(6, "UnavailableNamespace_.png");
            this.imageList1.Images.SetKeyName(7, "");
            this.imageList1.Images.SetKeyName(8, "");
            this.imageList1.Images.SetKeyName(9, "UnavailableClass.png");
            this.imageList1.Images.SetKeyName(10, "Structure.png");
            this.imageList1.Images.SetKeyName(11, "Internal Structure.png");
            this.imageList1.Images.SetKeyName(12, "UnavailableStructure.png");
            this.imageList1.Images.SetKeyName(13, "PrivateField.png");
            this.imageList1.Images.SetKeyName(14, "ProtectedField.png");
            this.imageList1.Images.SetKeyName(15, "InternalField.png");
            this.imageList1.Images.SetKeyName(16, "PublicField.png");
            this.imageList1.Images.SetKeyName(17, "UnavailableField.png");
            this.imageList1.Images.SetKeyName(18, "");
            this.imageList1.Images.SetKeyName(19, "");
            this.imageList1.Images.SetKeyName(20, "");
            this.imageList1.Images.SetKeyName(21, "");
            this.imageList1.Images.SetKeyName(22, "UnavailableProperty.png");
            this.imageList1.Images.SetKeyName(23, "");
            this.imageList1.Images.SetKeyName(24, "ReferencedAssembly.png");
            this.imageList1.Images.SetKeyName(25, "UnresolvedReferencedAssembly.png");
            // 
            // imageList2
            // 
            this.imageList2.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList2.ImageStream")));
            this.imageList2.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList2.Images.SetKeyName(0, "ModelHint.png");
            this.imageList2.Images.SetKeyName(1, "ModelWarning.png");
            this.imageList2.Images.SetKeyName(2, "ModelError.png");
            // 
            // cmsModelView
            // 
            this.cmsModelView.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiAddAssembly,
            this.tsmiAddNamespace,
            this.tsmiAddClass,
            this.tsmiAddStruct,
            this.tsmiAddField,
            this.tsmiAddProperty,
            this.toolStripSeparator4,
            this.tsmiBatchAdd,
            this.toolStripSeparator9,
            this.tsmiShowErrorHelp,
            this.toolStripSeparator6,
            this.tsmiRename,
            this.tsmiPromoteToField,
            this.tsmiPromoteToProperty,
            this.toolStripSeparator2,
            this.tsmiDelete,
            this.toolStripSeparator1,
            this.tsmiGoToBaseClass,
            this.tsmiGoToDerivedClass,
            this.toolStripSeparator3,
            this.tsmiProperties});
            this.cmsModelView.Name = "contextMenuStrip1";
            this.cmsModelView.Size = new System.Drawing.Size(273, 370);
            // 
            // tsmiAddAssembly
            // 
            this.tsmiAddAssembly.Image = global::ModelDesigner.Properties.Resources.AddAssembly;
            this.tsmiAddAssembly.Name = "tsmiAddAssembly";
            this.tsmiAddAssembly.Size = new System.Drawing.Size(272, 22);
            this.tsmiAddAssembly.Text = "Add Assembly...";
            this.tsmiAddAssembly.Click += new System.EventHandler(this.tsmiAddAssembly_Click);
            // 
            // tsmiAddNamespace
            // 
            this.tsmiAddNamespace.Image = global::ModelDesigner.Properties.Resources.Namespace_;
            this.tsmiAddNamespace.Name = "tsmiAddNamespace";
            this.tsmiAddNamespace.Size = new System.Drawing.Size(272, 22);
            this.tsmiAddNamespace.Text = "Add Namespace";
            // 
            // tsmiAddClass
            // 
            this.tsmiAddClass.Image = global::ModelDesigner.Properties.Resources.Class;
            this.tsmiAddClass.Name = "tsmiAddClass";
            this.tsmiAddClass.Size = new System.Drawing.Size(272, 22);
            this.tsmiAddClass.Text = "Add Persistent Class";
            // 
            // tsmiAddStruct
            // 
            this.tsmiAddStruct.Image = global::ModelDesigner.Properties.Resources.Structure;
            this.tsmiAddStruct.Name = "tsmiAddStruct";
            this.tsmiAddStruct.Size = new System.Drawing.Size(272, 22);
            this.tsmiAddStruct.Text = "Add Persistent Structure";
            // 
            // tsmiAddField
            // 
            this.tsmiAddField.Image = global::ModelDesigner.Properties.Resources.Field;
            this.tsmiAddField.Name = "tsmiAddField";
            this.tsmiAddField.Size = new System.Drawing.Size(272, 22);
            this.tsmiAddField.Text = "Add Persistent Field";
            // 
            // tsmiAddProperty
            // 
            this.tsmiAddProperty.Image = global::ModelDesigner.Properties.Resources.Property;
            this.tsmiAddProperty.Name = "tsmiAddProperty";
            this.tsmiAddProperty.Size = new System.Drawing.Size(272, 22);
            this.tsmiAddProperty.Text = "Add Persistent Property";
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(269, 6);
            // 
            // tsmiBatchAdd
            // 
            this.tsmiBatchAdd.Image = global::ModelDesigner.Properties.Resources.BatchAdd;
            this.tsmiBatchAdd.Name = "tsmiBatchAdd";
            this.tsmiBatchAdd.Size = new System.Drawing.Size(272, 22);
            this.tsmiBatchAdd.Text = "Batch Add Persistent Data Members...";
            this.tsmiBatchAdd.Click += new System.EventHandler(this.tsmiBatchAdd_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            this.toolStripSeparator9.Size = new System.Drawing.Size(269, 6);
            // 
            // tsmiShowErrorHelp
            // 
            this.tsmiShowErrorHelp.Image = global::ModelDesigner.Properties.Resources.ErrorHelp;
            this.tsmiShowErrorHelp.Name = "tsmiShowErrorHelp";
            this.tsmiShowErrorHelp.Size = new System.Drawing.Size(272, 22);
            this.tsmiShowErrorHelp.Text = "Show Error Help";
            this.tsmiShowErrorHelp.Click += new System.EventHandler(this.tsmiShowErrorHelp_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(269, 6);
            // 
            // tsmiRename
            // 
            this.tsmiRename.Image = global::ModelDesigner.Properties.Resources.Rename;
            this.tsmiRename.Name = "tsmiRename";
            this.tsmiRename.ShortcutKeys = System.Windows.Forms.Keys.F2;
            this.tsmiRename.ShowShortcutKeys = false;
            this.tsmiRename.Size = new System.Drawing.Size(272, 22);
            this.tsmiRename.Text = "Rename...";
            this.tsmiRename.Click += new System.EventHandler(this.tsmiRename_Click);
            // 
            // tsmiPromoteToField
            // 
            this.tsmiPromoteToField.Image = global::ModelDesigner.Properties.Resources.ConverttoField;
            this.tsmiPromoteToField.Name = "tsmiPromoteToField";
            this.tsmiPromoteToField.Size = new System.Drawing.Size(272, 22);
            this.tsmiPromoteToField.Text = "Promote To Persistent Field";
            // 
            // tsmiPromoteToProperty
            // 
            this.tsmiPromoteToProperty.Image = global::ModelDesigner.Properties.Resources.ConvertToProperty;
            this.tsmiPromoteToProperty.Name = "tsmiPromoteToProperty";
            this.tsmiPromoteToProperty.Size = new System.Drawing.Size(272, 22);
            this.tsmiPromoteToProperty.Text = "Promote To Persistent Property";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(269, 6);
            // 
            // tsmiDelete
            // 
            this.tsmiDelete.Image = global::ModelDesigner.Properties.Resources.Delete;
            this.tsmiDelete.Name = "tsmiDelete";
            this.tsmiDelete.Size = new System.Drawing.Size(272, 22);
            this.tsmiDelete.Text = "Delete";
            this.tsmiDelete.Click += new System.EventHandler(this.tsmiDelete_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(269, 6);
            // 
            // tsmiGoToBaseClass
            // 
            this.tsmiGoToBaseClass.Image = global::ModelDesigner.Properties.Resources.GoToBaseClass;
            this.tsmiGoToBaseClass.Name = "tsmiGoToBaseClass";
            this.tsmiGoToBaseClass.Size = new System.Drawing.Size(272, 22);
            this.tsmiGoToBaseClass.Text = "Go To Base Class";
            this.tsmiGoToBaseClass.Click += new System.EventHandler(this.tsmiGoToBaseClass_Click);
            // 
            // tsmiGoToDerivedClass
            // 
            this.tsmiGoToDerivedClass.Image = global::ModelDesigner.Properties.Resources.GoToDerivedClass;
            this.tsmiGoToDerivedClass.Name = "tsmiGoToDerivedClass";
            this.tsmiGoToDerivedClass.Size = new System.Drawing.Size(272, 22);
            this.tsmiGoToDerivedClass.Text = "Go To Derived Class";
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(269, 6);
            // 
            // tsmiProperties
            // 
            this.tsmiProperties.Image = global::ModelDesigner.Properties.Resources.PropertiesWindow;
            this.tsmiProperties.Name = "tsmiProperties";
            this.tsmiProperties.Size = new System.Drawing.Size(272, 22);
            this.tsmiProperties.Text = "Properties";
            this.tsmiProperties.Click += new System.EventHandler(this.tsmiProperties_Click);
            // 
            // toolStrip1
            // 
            this.toolStrip1.AutoSize = false;
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbDisplayName,
            this.tsbDisplayNameAndType,
            this.tsbDisplayFullSignature,
            this.toolStripSeparator5,
            this.tscomboLanguage,
            this.toolStripSeparator7,
            this.tsbAddAssembly,
            this.toolStripSeparator8,
            this.tsbRefresh});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Padding = new System.Windows.Forms.Padding(3, 0, 1, 0);
            this.toolStrip1.Size = new System.Drawing.Size(879, 25);
            this.toolStrip1.TabIndex = 1;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // tsbDisplayName
            // 
            this.tsbDisplayName.CheckOnClick = true;
            this.tsbDisplayName.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbDisplayName.Image = global::ModelDesigner.Properties.Resources.DisplayName;
            this.tsbDisplayName.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbDisplayName.Name = "tsbDisplayName";
            this.tsbDisplayName.Size = new System.Drawing.Size(23, 22);
            this.tsbDisplayName.Text = "toolStripButton1";
            this.tsbDisplayName.ToolTipText = "Display Name";
            this.tsbDisplayName.Click += new System.EventHandler(this.tsbDisplayName_Click);
            // 
            // tsbDisplayNameAndType
            // 
            this.tsbDisplayNameAndType.CheckOnClick = true;
            this.tsbDisplayNameAndType.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbDisplayNameAndType.Image = global::ModelDesigner.Properties.Resources.DisplayNameAndType;
            this.tsbDisplayNameAndType.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbDisplayNameAndType.Name = "tsbDisplayNameAndType";
            this.tsbDisplayNameAndType.Size = new System.Drawing.Size(23, 22);
            this.tsbDisplayNameAndType.Text = "toolStripButton2";
            this.tsbDisplayNameAndType.ToolTipText = "Display Name and Type";
            this.tsbDisplayNameAndType.Click += new System.EventHandler(this.tsbDisplayName_Click);
            // 
            // tsbDisplayFullSignature
            // 
            this.tsbDisplayFullSignature.CheckOnClick = true;
            this.tsbDisplayFullSignature.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbDisplayFullSignature.Image = global::ModelDesigner.Properties.Resources.DisplayFullSignature;
            this.tsbDisplayFullSignature.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbDisplayFullSignature.Name = "tsbDisplayFullSignature";
            this.tsbDisplayFullSignature.Size = new System.Drawing.Size(23, 22);
            this.tsbDisplayFullSignature.Text = "toolStripButton3";
            this.tsbDisplayFullSignature.ToolTipText = "Display Full Signature";
            this.tsbDisplayFullSignature.Click += new System.EventHandler(this.tsbDisplayName_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
            // 
            // tscomboLanguage
            // 
            this.tscomboLanguage.AutoSize = false;
            this.tscomboLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tscomboLanguage.Name = "tscomboLanguage";
            this.tscomboLanguage.Size = new System.Drawing.Size(100, 23);
            this.tscomboLanguage.SelectedIndexChanged += new System.EventHandler(this.tscomboLanguage_SelectedIndexChanged);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbAddAssembly
            // 
            this.tsbAddAssembly.Enabled = false;
            this.tsbAddAssembly.Image = global::ModelDesigner.Properties.Resources.AddAssembly;
            this.tsbAddAssembly.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbAddAssembly.Name = "tsbAddAssembly";
            this.tsbAddAssembly.Size = new System.Drawing.Size(103, 22);
            this.tsbAddAssembly.Text = "Add Assembly";
            this.tsbAddAssembly.ToolTipText = "Add Assembly (Ctrl+Shift+A)";
            this.tsbAddAssembly.Click += new System.EventHandler(this.tsmiAddAssembly_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbRefresh
            // 
            this.tsbRefresh.Enabled = false;
            this.tsbRefresh.Image = global::ModelDesigner.Properties.Resources.Refresh;
            this.tsbRefresh.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbRefresh.Name = "tsbRefresh";
            this.tsbRefresh.Size = new System.Drawing.Size(66, 22);
            this.tsbRefresh.Text = "Refresh";
            this.tsbRefresh.ToolTipText = "Refresh (F5)";
            this.tsbRefresh.Click += new System.EventHandler(this.tsbRefresh_Click);
            // 
            // toolTip1
            // 
            this.toolTip1.IsBalloon = true;
            // 
            // ModelViewDocument
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.tvModelView);
            this.Controls.Add(this.toolStrip1);
            this.Name = "ModelViewDocument";
            this.Size = new System.Drawing.Size(879, 648);
            this.cmsModelView.ResumeLayout(false);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.ContextMenuStrip cmsModelView;
        private System.Windows.Forms.ToolStripMenuItem tsmiDelete;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem tsmiProperties;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddAssembly;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddProperty;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddClass;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddNamespace;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ImageList imageList1;
        private ModelDesigner.Tools.TreeViewEx tvModelView;
        private System.Windows.Forms.ToolStripMenuItem tsmiGoToBaseClass;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem tsmiGoToDerivedClass;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem tsmiBatchAdd;
        private System.Windows.Forms.ToolStripButton tsbDisplayName;
        private System.Windows.Forms.ToolStripButton tsbDisplayNameAndType;
        private System.Windows.Forms.ToolStripButton tsbDisplayFullSignature;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripComboBox tscomboLanguage;
        private System.Windows.Forms.ImageList imageList2;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddField;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem tsmiRename;
        private System.Windows.Forms.ToolStripMenuItem tsmiPromoteToField;
        private System.Windows.Forms.ToolStripMenuItem tsmiPromoteToProperty;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddStruct;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripButton tsbAddAssembly;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripButton tsbRefresh;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
        private System.Windows.Forms.ToolStripMenuItem tsmiShowErrorHelp;
    }
}

/*
 * Shows the open persistence model as a tree of assemblies, namespaces, types and data members,
 * and keeps that tree in step with the model through its change events. Populate builds the whole
 * tree and the nodesById map from the model. The added, removed, parent-changed and renamed
 * handlers then patch single nodes, and an undo rebuilds everything. Each selection change runs
 * UpdateCommands, which decides which context-menu items show and rebuilds the add, promote and
 * go-to submenus from the mapped assembly, type and member data. Dragging a node moves its element
 * under a new parent inside one undo scope. The document also feeds the properties window with the
 * selected node's tag, kind, name and image.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FENLEVIA.Karvonite;
using MP.Environment;
using FENLEVIA.Karvonite.Modeling;
using TD.SandDock;
using ModelDesigner.Presentation;
using IDE = ModelDesigner.Properties.IDEConfiguration;

namespace ModelDesigner.Documents
{
    public partial class ModelViewDocument : IDEDocument, IPropertiesWindowClient
    {
        #region Fields

        private static readonly Color ErrorColor = Color.Red;
        private const string LanguageCSharp = "C#";
        private const string LanguageVisualBasic = "Visual Basic";
        private static readonly Color MessageColor = Color.Green;
        /// <summary>
        /// Area of the system drag size centred on the last left-button press on an element node.
        /// Moving outside it with the button held starts a drag. Rectangle.Empty means no drag is
        /// armed.
        /// </summary>
        private Rectangle dragBox = Rectangle.Empty;
        /// <summary>
        /// Element under the last left press. While it is non-null, AfterSelect ignores selection
        /// changes, so the hover selections made during DragOver never reach the model or the
        /// properties window.
        /// </summary>
        private ModelElement dragElement = null;
        /// <summary>
        /// Fixed identity returned by DocumentGuid, the same for every instance of this document.
        /// </summary>
        private Guid documentGuid = new Guid("{5DE26D66-31B2-4ae0-A253-1A69426DEB46}");
        private int lastX;
        private int lastY;
        /// <summary>
        /// Backing field only; assign through the MemberDisplayFormat property so the toolbar
        /// buttons, node texts and submenus follow.
        /// </summary>
        private MemberDisplayFormat memberDisplayFormat;
        /// <summary>
        /// Maps each element Id to its tree node, and FindNode looks only here. Populate clears and
        /// refills it, PopulateElement adds to it with Dictionary.Add (a duplicate id throws), and
        /// RemoveNodeIds takes ids out after a delete.
        /// </summary>
        private Dictionary<int, TreeNode> nodesById = new Dictionary<int, TreeNode>();
        /// <summary>
        /// True only while Populate runs. AfterSelect checks it so that selections made during the
        /// rebuild are not pushed back into the model.
        /// </summary>
        private bool populating = false;
        /// <summary>
        /// Set by PopulateElement to the last node whose element has Selected set. Populate prefers
        /// it over the assembly node when it chooses what to select.
        /// </summary>
        private TreeNode nodeToSelect;
        private static readonly Color WarningColor = Color.Orchid;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Builds the controls first. Outside the designer it then fills the language combo, hooks
        /// the IDE's model open and close events and sets the default format. UpdateCommands runs
        /// in both modes, so the menu starts out consistent.
        /// </summary>
        public ModelViewDocument()
        {
            InitializeComponent();

            // DesignMode is not yet set in a constructor; the usage mode is.
            if (System.ComponentModel.LicenseManager.UsageMode != System.ComponentModel.LicenseUsageMode.Designtime)
            {
                // These two strings are exactly what tscomboLanguage_SelectedIndexChanged compares
                // against. Setting SelectedItem below raises that handler, which writes the
                // current language back and refreshes the model only when one is open.
                tscomboLanguage.Items.Add(LanguageCSharp);
                tscomboLanguage.Items.Add(LanguageVisualBasic);
                if (DisplayManager.Language == Language.CSharp)
                {
                    tscomboLanguage.SelectedItem = LanguageCSharp;
                }
                else
                {
                    tscomboLanguage.SelectedItem = LanguageVisualBasic;
                }

                // Only the open and close events are hooked here. The per-model events are hooked
                // in ModelFileOpenedHandlingMethod, because the model object exists only once a
                // file is open.
                IDE.ModelFileClosed += this.ModelFileClosedHandlingMethod;
                IDE.ModelFileOpened += this.ModelFileOpenedHandlingMethod;

                // Default display format
                MemberDisplayFormat = MemberDisplayFormat.Name;
            }

            // Update commands
            UpdateCommands();
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets a value indicating whether the document can be closed.
        /// </summary>
        internal override bool AllowClose
        {
            get
            {
                // The document always refuses to close.
                return false;
            }
        }

        internal override DockControlCloseAction CloseAction
        {
            get
            {
                // Closing asks the docking host only to hide the document, so the tree, its state
                // and its event subscriptions are kept for when it is shown again.
                return DockControlCloseAction.HideOnly;
            }
        }

        /// <summary>
        /// Gets the associated document image.
        /// </summary>
        internal override Image DocumentImage
        {
            get
            {
                return Properties.Resources.ModelView;
            }
        }

        /// <summary>
        /// Gets the document GUID.
        /// </summary>
        internal override Guid DocumentGuid
        {
            get
            {
                return documentGuid;
            }
        }

        /// <summary>
        /// Gets the document title.
        /// </summary>
        internal override string DocumentTitle
        {
            get
            {
                return "Persistence Model View";
            }
        }

        /// <summary>
        /// Gets the document type.
        /// </summary>
        internal override string DocumentType
        {
            get
            {
                return "ModelView";
            }
        }

        /// <summary>
        /// Gets the selected assembly.
        /// </summary>
        internal AssemblyElement SelectedAssembly
        {
            get
            {
                // Walks up from the selected node through its parents and returns the first tag
                // that is an AssemblyElement. A namespace, type or member selection therefore
                // yields its owning assembly. It returns null when nothing is selected or when the
                // model root is selected.
                for (TreeNode node = tvModelView.SelectedNode; node != null; node = node.Parent)
                {
                    AssemblyElement assemblyElement = node.Tag as AssemblyElement;
                    if (assemblyElement != null)
                    {
                        return assemblyElement;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the currently selected element.
        /// </summary>
        internal ModelElement SelectedElement
        {
            get
            {
                if (SelectedNode != null)
                {
                    // Null for nodes whose tag is not a ModelElement: the model root (tag Model),
                    // the References node (tag null) and reference nodes (tag AssemblyReference).
                    return SelectedNode.Tag as ModelElement;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the selected node, or null. Mono keeps a cleared node as SelectedNode; such a node
        /// is no longer in the tree and counts as nothing selected.
        /// </summary>
        private TreeNode SelectedNode
        {
            get
            {
                if (tvModelView.SelectedNode != null && tvModelView.SelectedNode.TreeView != null)
                {
                    return tvModelView.SelectedNode;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets or sets the member display format.
        /// </summary>
        public MemberDisplayFormat MemberDisplayFormat
        {
            get
            {
                return memberDisplayFormat;
            }
            set
            {
                // Each of the three toolbar buttons is checked only when it matches the new value.
                // Every element node's text is then redrawn, and the commands are rebuilt, because
                // submenu item texts also depend on the format.
                memberDisplayFormat = value;

                tsbDisplayName.Checked = memberDisplayFormat == MemberDisplayFormat.Name;
                tsbDisplayNameAndType.Checked = memberDisplayFormat == MemberDisplayFormat.NameAndType;
                tsbDisplayFullSignature.Checked = memberDisplayFormat == MemberDisplayFormat.FullSignature;

                RefreshElementNodesAppearance();
                UpdateCommands();
            }
        }

        #endregion Properties

        #region Methods

        #region Public methods

        /// <summary>
        /// Starts a multiple part update.
        /// </summary>
        internal void BeginUpdate()
        {
            // Pairs with EndUpdate and suspends tree repainting. Batch add uses the two to bracket
            // many insertions.
            tvModelView.BeginUpdate();
        }

        /// <summary>
        /// Finish the multiple part update.
        /// </summary>
        internal void EndUpdate()
        {
            tvModelView.EndUpdate();
        }

        /// <summary>
        /// Select the element using the specified id.
        /// </summary>
        /// <param name="id">The element id.</param>
        internal bool Select(int id)
        {
            // Returns false when the id is not in nodesById. Otherwise setting SelectedNode raises
            // AfterSelect, which updates the properties window and the commands unless a populate
            // or a drag is running.
            TreeNode node = FindNode(id);
            if (node != null)
            {
                tvModelView.SelectedNode = node;
            }

            return node != null;
        }

        /// <summary>
        /// Select the specified element.
        /// </summary>
        /// <param name="element">The element to select.</param>
        internal bool Select(ModelElement element)
        {
            if (element == null)
            {
                // Rejects null before element.Id is read.
                throw new ArgumentNullException("element");
            }

            return Select(element.Id);
        }

        /// <summary>
        /// Sorts the elements in the model view.
        /// </summary>
        internal void Sort()
        {
            // An empty tree means no model root, and Nodes[0] below would fail.
            if (tvModelView.Nodes.Count == 0)
            {
                return;
            }

            tvModelView.BeginUpdate();
            try
            {
                // Keep track of the currently selected element
                int selectedElementId = SelectedElement == null ? -1 : SelectedElement.Id;

                // Sort the nodes
                tvModelView.TreeViewNodeSorter = new ModelViewNodeSorter();
                // Sorts the whole tree recursively with the comparer assigned above.
                tvModelView.Sort();

                // Unselect and reselect to reset the properties window
                if (selectedElementId == -1)
                {
                    // Assigning SelectedNode again raises AfterSelect, which repoints the
                    // properties window and rebuilds the commands.
                    tvModelView.SelectedNode = tvModelView.Nodes[0];
                }
                else
                {
                    // FindNode returns null if the id is no longer mapped, which clears the
                    // selection.
                    tvModelView.SelectedNode = FindNode(selectedElementId);
                }
            }
            finally
            {
                tvModelView.EndUpdate();
            }
        }

        #endregion Public methods

        #region Protected methods

        /// <summary>
        /// Gets a value indicating whether the command can be executed.
        /// </summary>
        /// <returns>
        /// true if the command can be executed; otherwise false.
        /// </returns>
        protected override bool CanDeleteCore
        {
            get
            {
                // Refuses deletion while the selected node's label is being edited, so a Delete
                // pressed during a rename does not remove the element.
                return SelectedElement != null && !tvModelView.SelectedNode.IsEditing;
            }
        }

        /// <summary>
        /// Deletes the content from the document.
        /// </summary>
        protected override void DeleteCore()
        {
            // Deletion goes through the confirmation dialog. The tree is not changed here; the
            // model raises ElementRemoved, and ElementRemovedHandlingMethod drops the node.
            if (Dialogs.ConfirmElementDeletion(SelectedElement))
            {
                SelectedElement.Delete();
            }
        }

        #endregion Protected methods

        #region Private methods

        #region Model View Event Handling Methods

        private void tsmiAddAssembly_Click(object sender, EventArgs e)
        {
            // Shared by the context-menu item and the toolbar button. It runs the IDE command
            // registered under this name.
            IDE.Commands["Model.AddAssembly"].Execute();
        }

        private void tvModelView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Ignores selections made by Populate and by DragOver. Any other selection repoints
            // the properties window and rebuilds the commands.
            if (!populating && dragElement == null)
            {
                OnSelect();

                if (SelectedElement != null)
                {
                    // Records the selection on the element itself. After a full rebuild, such as
                    // an undo, PopulateElement finds this flag and reselects the same element.
                    // BeforeSelect clears the flag on the element being left.
                    SelectedElement.Selected = true;
                }
            }
        }

        /// <summary>
        /// Calls through the IEditCommands interface rather than DeleteCore directly, so deletion
        /// takes the document's common edit-command path.
        /// </summary>
        private void tsmiDelete_Click(object sender, EventArgs e)
        {
            ((IEditCommands)this).Delete();
        }

        private void tvModelView_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            ModelElement element = e.Node.Tag as ModelElement;
            if (element != null)
            {
                // The expanded state lives on the element, so PopulateElement can restore it when
                // the tree is rebuilt.
                element.Expanded = false;
            }
        }

        private void tvModelView_AfterExpand(object sender, TreeViewEventArgs e)
        {
            ModelElement element = e.Node.Tag as ModelElement;
            if (element != null)
            {
                // Mirror of AfterCollapse; PopulateElement reads this flag to expand the node
                // again on a rebuild.
                element.Expanded = true;
            }
        }

        private void tvModelView_MouseUp(object sender, MouseEventArgs e)
        {
            // Disarms any pending drag, so a later MouseMove does not start one and AfterSelect
            // handles selections again.
            dragBox = Rectangle.Empty;
            dragElement = null;
        }

        private void tvModelView_MouseDown(object sender, MouseEventArgs e)
        {
            lastX = e.X;
            lastY = e.Y;

            // Hit-tests at the press point; a press on empty space leaves the drag state as it
            // was.
            TreeNode node = tvModelView.GetNodeAt(lastX, lastY);
            if (node == null)
            {
                return;
            }

            // Only a left press on a node whose tag is a ModelElement arms a drag. A left press on
            // the root, the References node or a reference node disarms it.
            if (e.Button == MouseButtons.Left)
            {
                ModelElement element = node.Tag as ModelElement;
                if (element != null)
                {
                    dragElement = element;
                    Size dragSize = SystemInformation.DragSize;
                    // Centres the box on the press point. For example, with a 4 by 4 drag size and
                    // a press at (100, 50), the box is at (98, 48) and covers x 98 to 101. Moving
                    // to x 102 with the button held leaves it and starts the drag.
                    dragBox = new Rectangle(new Point((e.X - (dragSize.Width / 2)), (e.Y - (dragSize.Height / 2))), dragSize);
                }
                else
                {
                    dragBox = Rectangle.Empty;
                    dragElement = null;
                }
            }
        }

        /// <summary>
        /// The hovered node is selected while dragging to show the target. AfterSelect ignores
        /// these selections because dragElement is set.
        /// </summary>
        private void tvModelView_DragOver(object sender, DragEventArgs e)
        {
            // Reads the element stored by GetDataObject under the ModelElement type key. It is
            // null for any other dragged data, which gets no effect below.
            ModelElement sourceElement = e.Data.GetData(typeof(ModelElement)) as ModelElement;
            ModelElement destElement;

            // Drag event coordinates are in screen space, so they are converted to tree client
            // coordinates before hit-testing.
            TreeNode node = tvModelView.GetNodeAt(tvModelView.PointToClient(new Point(e.X, e.Y)));
            if (node != null)
            {
                destElement = node.Tag as ModelElement;
            }
            else
            {
                destElement = null;
            }

            // Selects the hovered node, or clears the selection over empty space, so the user sees
            // the target. AfterSelect ignores this because dragElement is set.
            tvModelView.SelectedNode = node;

            // A move is refused when there is no target element, the data is not an element, the
            // target is already the parent (a move that would change nothing), or the model's
            // CanParent rule rejects the pairing.
            if (destElement == null || sourceElement == null || destElement == sourceElement.Parent || !destElement.CanParent(sourceElement))
            {
                e.Effect = DragDropEffects.None;
            }
            else
            {
                e.Effect = DragDropEffects.Move;
            }
        }

        private void tvModelView_MouseMove(object sender, MouseEventArgs e)
        {
            // Starts a drag only while the left button is held, a drag is armed and the pointer
            // has left the box around the press point.
            if (e.Button == MouseButtons.Left && !dragBox.IsEmpty && !dragBox.Contains(e.X, e.Y))
            {
                // The node is looked up before the drag, because hovering changes the selection
                // while DoDragDrop runs.
                TreeNode node = FindNode(dragElement);
                // DoDragDrop blocks until the drag ends. DragOver only ever sets Move or None, so
                // Link is offered but never chosen.
                tvModelView.DoDragDrop(GetDataObject(dragElement), DragDropEffects.Move | DragDropEffects.Link);

                // The mouse-up that ends the drag never reaches the tree. After a refused or
                // cancelled drag the dragged element is selected again, as a user selection.
                tvModelView_MouseUp(sender, e);
                tvModelView.SelectedNode = node;
            }
        }

        private void tvModelView_DragDrop(object sender, DragEventArgs e)
        {
            // The data carries the element itself, as stored by GetDataObject.
            ModelElement sourceElement = e.Data.GetData(typeof(ModelElement)) as ModelElement;

            // The target is taken from the drop point, as DragOver takes it: under Mono the drop
            // may come after DoDragDrop has returned and selected the dragged node again.
            TreeNode node = tvModelView.GetNodeAt(tvModelView.PointToClient(new Point(e.X, e.Y)));
            if (sourceElement != null && node != null)
            {
                ModelElement destElement = node.Tag as ModelElement;
                // e.Effect is Move only when DragOver accepted the target at the last hover, so
                // the CanParent check has already passed.
                if (destElement != null && e.Effect == DragDropEffects.Move)
                {
                    // Builds the undo label. For a field moved from 'Order' to 'Customer' it reads
                    // "Change Field Parent 'Order' to 'Customer'", using the element's Kind text.
                    string displayName = string.Format("Change {0} Parent '{1}' to '{2}'", sourceElement.Kind, sourceElement.Parent.DisplayName, destElement.DisplayName);
                    // Removal and insertion share one undo scope, so a single undo restores the
                    // old parent. The finally block closes the scope even if either step throws.
                    IDE.Model.UndoEngine.BeginUndoScope(displayName);
                    try
                    {
                        sourceElement.Parent.Elements.Remove(sourceElement);
                        destElement.Elements.Add(sourceElement);
                    }
                    finally
                    {
                        IDE.Model.UndoEngine.EndUndoScope();
                    }

                    // dragElement is cleared before the new selection, so AfterSelect treats it as
                    // a normal selection and updates the properties window and the commands.
                    dragElement = null;
                    tvModelView.SelectedNode = FindNode(sourceElement);
                }
            }
        }

        private void tvModelView_Enter(object sender, EventArgs e)
        {
            // Hit-tests under the current mouse position to tell a focus change by click from one
            // by keyboard.
            TreeNode node = tvModelView.GetNodeAt(tvModelView.PointToClient(Control.MousePosition));
            // Takes over the properties window when focus arrives by keyboard, by a click on empty
            // space or by a click on the node that is already selected. A click on another node is
            // left to AfterSelect, which does the same through OnSelect.
            if ((Control.MouseButtons == MouseButtons.None) || node == null || node == tvModelView.SelectedNode)
            {
                IDE.PropertiesWindow.Client = this;
            }
        }

        #endregion Model View Event Handling Methods

        #region Rename Methods

        bool IPropertiesWindowClient.CanRename(object obj)
        {
            ModelElement element = obj as ModelElement;
            // For the properties window any model element other than an assembly can be renamed.
            // The private CanRename used by the tree allows only namespaces, types, fields and
            // properties.
            return element != null && !(element is AssemblyElement);
        }

        private void tsmiRename_Click(object sender, EventArgs e)
        {
            // Begins in-place editing of the selected node. BeforeLabelEdit then decides whether
            // the edit may go ahead.
            StartLabelEdit();
        }

        private void tvModelView_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // Cancels the edit unless the selected element is one of the four kinds the private
            // CanRename allows.
            e.CancelEdit = SelectedElement == null || !CanRename(SelectedElement);
            if (!e.CancelEdit)
            {
                // Member nodes may show the name with its type or the full signature. The edit box
                // is therefore started with the plain display name, so the user edits the name
                // alone.
                e.Node.Text = SelectedElement.DisplayName;
            }
        }

        private void tvModelView_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            try
            {
                // The Name setter may throw InvalidNameException, and the catch below reports it
                // in a dialog. On success the element raises ElementNameChanged.
                SelectedElement.Name = e.Label;
                e.Node.Text = SelectedElement.DisplayName;

                // After a successful rename the properties window and the commands are refreshed,
                // and the tree is re-sorted so the node moves to its new alphabetical place.
                OnSelect();
                Sort();
            }
            catch (InvalidNameException ex)
            {
                // Shows the exception's message; the element keeps its old name.
                Dialogs.ShowError(ex.Message);
            }
        }

        void IPropertiesWindowClient.Rename(string newName)
        {
            // Rename from the properties window. The node text follows through
            // ElementNameChangedHandlingMethod.
            SelectedElement.Name = newName;
        }

        #endregion Rename Methods

        #region Toolbar/menu item event handlers

        private void tsmiGoToBaseClass_Click(object sender, EventArgs e)
        {
            TypeElement element = SelectedElement as TypeElement;
            // Finds the base type's element in the model by its full name and assembly name.
            // UpdateGotoCommands already disables the item when that lookup fails, but the
            // not-found case is handled here as well.
            TypeElement baseElement = IDE.Model.FindTypeElement(element.MappedType.BaseType.FullName, element.MappedType.BaseType.AssemblyName);
            if (baseElement == null)
            {
                Dialogs.ShowInformation(string.Format("The base class '{0}' is not part of the persistence model.", element.MappedType.BaseType.FullDisplayName));
                return;
            }

            TreeNode node = FindNode(baseElement);
            if (node != null)
            {
                // Selecting the node raises AfterSelect, which moves the properties window and the
                // commands to the base class.
                tvModelView.SelectedNode = node;
            }
        }

        private void tsmiBatchAdd_Click(object sender, EventArgs e)
        {
            // The wait state covers building and configuring the form. The finally block ends it
            // even if construction throws, before the form is used.
            IDE.MainForm.BeginWait();

            BatchAddForm form;

            try
            {
                form = new BatchAddForm();
                form.TypeElement = SelectedElement as TypeElement;
            }
            finally
            {
                IDE.MainForm.EndWait();
            }

            // A zero ItemCount means no data members are left to add. The user is told so, and the
            // form is disposed without being shown.
            if (form.ItemCount == 0)
            {
                Dialogs.ShowInformation("All data members have been added.");
                form.Dispose();
                return;
            }

            if (form.ShowDialog() == DialogResult.OK)
            {
                IDE.MainForm.BeginWait();
                IDE.MainForm.SetAction("Adding data members...");
                IDE.ErrorList.BeginUpdate();
                // DoEvents lets the status text and the wait state paint before the long, blocking
                // add runs.
                System.Windows.Forms.Application.DoEvents();

                // All additions form one undo step. Tree repainting and model validation are
                // suspended, so neither runs once for each added member.
                IDE.Model.UndoEngine.BeginUndoScope("Batch Add");
                IDE.ModelView.BeginUpdate();
                IDE.Model.SuspendValidation();
                try
                {
                    form.AcceptChanges();
                }
                finally
                {
                    // The teardown runs even if AcceptChanges throws. The undo scope closes first;
                    // the tree is then sorted while repainting is still suspended, so it redraws
                    // once; validation resumes afterwards.
                    IDE.Model.UndoEngine.EndUndoScope();

                    IDE.ModelView.Sort();
                    IDE.ModelView.EndUpdate();
                    IDE.Model.ResumeValidation();
                    // The sort reselects the same node, so the commands are updated here for
                    // the members now added.
                    UpdateCommands();

                    // The error list's update ends after validation has resumed.
                    IDE.ErrorList.EndUpdate();

                    IDE.MainForm.SetAction("");
                    IDE.MainForm.EndWait();
                }
            }
            // Disposed whether the dialog was accepted or cancelled.
            form.Dispose();
        }

        #endregion Toolbar/menu item event handlers

        private void tsbDisplayName_Click(object sender, EventArgs e)
        {
            // The three format buttons share this handler and are told apart by sender. Any sender
            // other than the first two gives FullSignature. Because the buttons check on click,
            // clicking the checked one unchecks it; the property setter then checks it again.
            if (sender == tsbDisplayName)
            {
                MemberDisplayFormat = MemberDisplayFormat.Name;
            }
            else if (sender == tsbDisplayNameAndType)
            {
                MemberDisplayFormat = MemberDisplayFormat.NameAndType;
            }
            else
            {
                MemberDisplayFormat = MemberDisplayFormat.FullSignature;
            }
        }

        private void tscomboLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Any text other than the C# entry selects Visual Basic.
            if (tscomboLanguage.Text == LanguageCSharp)
            {
                DisplayManager.Language = Language.CSharp;
            }
            else
            {
                DisplayManager.Language = Language.VisualBasic;
            }

            // Without an open model there is nothing to redraw. Otherwise Refresh raises
            // Refreshed, whose handler redraws the nodes and commands, and OnSelect refreshes the
            // properties window in the new language.
            if (IDE.Model != null)
            {
                IDE.Model.Refresh();
                OnSelect();
            }
        }

        private void tsmiProperties_Click(object sender, EventArgs e)
        {
            IDE.Commands["View.PropertiesWindow"].Execute();
        }

        private void tsbRefresh_Click(object sender, EventArgs e)
        {
            IDE.Commands["Model.Refresh"].Execute();
        }

        private void tvModelView_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            // Clears the Selected flag on the element being left, before AfterSelect sets it on
            // the new one.
            if (SelectedElement != null)
            {
                SelectedElement.Selected = false;
            }
        }

        #endregion Private

        #region Non-Public

        System.Drawing.Image IPropertiesWindowClient.GetImage(object obj)
        {
            // Returns the image of the currently selected node from imageList1, whatever obj is
            // passed.
            return imageList1.Images[tvModelView.SelectedNode.ImageIndex];
        }

        string IPropertiesWindowClient.GetObjectKind(object obj)
        {
            ModelElement element = obj as ModelElement;
            if (element != null)
            {
                // Elements report their own Kind, references report "Reference" and the model
                // reports "Persistence Model"; anything else has an empty kind.
                return element.Kind;
            }
            else if (obj is AssemblyReference)
            {
                return "Reference";
            }
            else if (obj is Model)
            {
                return "Persistence Model";
            }
            else
            {
                return string.Empty;
            }
        }

        string IPropertiesWindowClient.GetObjectName(object obj)
        {
            ModelElement element = obj as ModelElement;
            if (element != null)
            {
                return element.DisplayName;
            }
            else if (obj is AssemblyReference)
            {
                return (obj as AssemblyReference).Name;
            }
            // Objects that are neither elements nor references fall back to the
            // DisplayNameAttribute on their type, and to an empty string when the type has none.
            DisplayNameAttribute displayNameAttr = (DisplayNameAttribute)Attribute.GetCustomAttribute(obj.GetType(), typeof(DisplayNameAttribute));
            if (displayNameAttr != null)
            {
                return displayNameAttr.DisplayName;
            }
            return "";
        }

        object[] IPropertiesWindowClient.GetSelectedObjects()
        {
            // Null when nothing is selected or the selected node has no tag, such as the
            // References node; otherwise the node's tag as the single selected object.
            if (SelectedNode == null || SelectedNode.Tag == null)
            {
                return null;
            }
            else
            {
                return new object[] { SelectedNode.Tag };
            }
        }

        #endregion Non-Public

        #region Model View Manipulation Methods

        private void AddNewElement(ModelElement element)
        {
            TreeNode node = FindNode(element);
            if (node != null)
            {
                tvModelView.BeginUpdate();
                try
                {
                    tvModelView.SelectedNode = node;
                    node.Expand();
                    node.EnsureVisible();

                    if (CanRename(element))
                    {
                        StartLabelEdit();
                    }
                }
                finally
                {
                    tvModelView.EndUpdate();
                }
            }
        }

        private bool CanRename(ModelElement element)
        {
            // Only these four element kinds may be renamed in the tree; assemblies and any other
            // kind may not.
            return (
                (element is NamespaceElement) ||
                (element is TypeElement) ||
                (element is FieldElement) ||
                (element is PropertyElement));
        }

        private TreeNode CreateElementNode(ModelElement element)
        {
            TreeNode node = new TreeNode();
            // The tag must be set first, because UpdateElementNodeAppearance reads the element
            // back from node.Tag.
            node.Tag = element;

            UpdateElementNodeAppearance(node);

            return node;
        }

        private ToolStripMenuItem CreateMenuItem(IMappedField mappedField)
        {
            Image image = null;
            // Picks the icon by visibility, with ProtectedInternal grouped with Protected. Public
            // and any other visibility get the plain field icon. The warning variant is used
            // whenever the mapped field has tooltip text.
            if (mappedField.MemberVisibility == MemberVisibility.Private)
            {
                image = mappedField.ToolTip == null ? Properties.Resources.PrivateField : Properties.Resources.PrivateFieldWarning;
            }
            else if (mappedField.MemberVisibility == MemberVisibility.Protected || mappedField.MemberVisibility == MemberVisibility.ProtectedInternal)
            {
                image = mappedField.ToolTip == null ? Properties.Resources.ProtectedField : Properties.Resources.ProtectedFieldWarning;
            }
            else if (mappedField.MemberVisibility == MemberVisibility.Internal)
            {
                image = mappedField.ToolTip == null ? Properties.Resources.InternalField : Properties.Resources.InternalFieldWarning;
            }
            else
            {
                image = mappedField.ToolTip == null ? Properties.Resources.Field : Properties.Resources.FieldWarning;
            }

            // The item text follows the current member display format, like the tree nodes.
            String displayName = DisplayManager.GetDisplayName(MemberDisplayFormat, mappedField);

            ToolStripMenuItem menuItem = new ToolStripMenuItem(displayName, image);
            // The tag starts as the mapped field. UpdateAvailableFields and
            // UpdatePromoteToFieldItems replace it with the field name, which their click handlers
            // read back.
            menuItem.Tag = mappedField;
            menuItem.ToolTipText = mappedField.ToolTip;

            return menuItem;
        }

        private ToolStripMenuItem CreateMenuItem(IMappedProperty mappedProperty)
        {
            Image image = null;
            // Same visibility-to-icon mapping as the field overload, with the property icons.
            if (mappedProperty.MemberVisibility == MemberVisibility.Private)
            {
                image = mappedProperty.ToolTip == null ? Properties.Resources.PrivateProperty : Properties.Resources.PrivatePropertyWarning;
            }
            else if (mappedProperty.MemberVisibility == MemberVisibility.Protected || mappedProperty.MemberVisibility == MemberVisibility.ProtectedInternal)
            {
                image = mappedProperty.ToolTip == null ? Properties.Resources.ProtectedProperty : Properties.Resources.ProtectedPropertyWarning;
            }
            else if (mappedProperty.MemberVisibility == MemberVisibility.Internal)
            {
                image = mappedProperty.ToolTip == null ? Properties.Resources.InternalProperty : Properties.Resources.InternalPropertyWarning;
            }
            else
            {
                image = mappedProperty.ToolTip == null ? Properties.Resources.Property : Properties.Resources.PropertyWarning;
            }

            String displayName = DisplayManager.GetDisplayName(MemberDisplayFormat, mappedProperty);

            ToolStripMenuItem menuItem = new ToolStripMenuItem(displayName, image);
            // UpdateAvailableProperties keeps this IMappedProperty tag and reads .Name from it on
            // click. UpdatePromoteToPropertyItems replaces it with the name string.
            menuItem.Tag = mappedProperty;
            menuItem.ToolTipText = mappedProperty.ToolTip;

            return menuItem;
        }

        private TreeNode CreateNode(string text, int imageIndex, object tag)
        {
            // The same image index is used for the selected and unselected states, so selecting a
            // node does not change its icon.
            TreeNode node = new TreeNode(text, imageIndex, imageIndex);
            node.Tag = tag;
            return node;
        }

        private void ElementAddedHandlingMethod(object sender, ModelElementEventArgs e)
        {
            TreeNode node = null;
            tvModelView.BeginUpdate();
            try
            {
                // PopulateElement builds the node and its whole subtree, registers every id and
                // attaches the node to its parent's node when the parent is mapped.
                node = PopulateElement(e.Element);

                if (e.Element.Parent == null)
                {
                    // An element without a parent goes directly under the model root node, which
                    // Populate always adds first at Nodes[0].
                    tvModelView.Nodes[0].Nodes.Add(node);
                }

                if (e.Element is AssemblyElement)
                {
                    // A newly added assembly is selected and scrolled into view. Other added
                    // elements keep the current selection.
                    tvModelView.SelectedNode = node;
                    node.EnsureVisible();
                }
            }
            finally
            {
                tvModelView.EndUpdate();
            }
        }

        private void ElementParentChangedHandlingMethod(object sender, ModelElementEventArgs e)
        {
            tvModelView.BeginUpdate();
            try
            {
                // The existing node is moved rather than rebuilt, so its subtree and its nodesById
                // entries stay valid.
                TreeNode elementNode = FindNode(e.Element);
                if (elementNode != null)
                {
                    if (e.Element.Parent == null)
                    {
                        // With no new parent the node is only detached from the tree; its ids stay
                        // in nodesById.
                        elementNode.Remove();
                    }
                    else
                    {
                        TreeNode parentNode = FindNode(e.Element.Parent);
                        // The node is appended at the end of the new parent's children; the next
                        // Sort restores the order.
                        parentNode.Nodes.Add(elementNode);
                    }
                }
            }
            finally
            {
                tvModelView.EndUpdate();
            }
        }

        private void ElementNameChangedHandlingMethod(object sender, ModelElementNameChangedEventArgs e)
        {
            TreeNode node = FindNode(e.Element);
            if (node != null)
            {
                tvModelView.BeginUpdate();
                try
                {
                    // Redraws text, icon, colour and tooltip for the renamed element.
                    UpdateElementNodeAppearance(node);
                }
                finally
                {
                    tvModelView.EndUpdate();
                }
            }
        }

        private void ElementPropertyChangedHandlingMethod(object sender, ModelElementEventArgs e)
        {
            // Only assembly property changes are redrawn here, for example a path change that adds
            // or drops the References subtree.
            if (e.Element is AssemblyElement)
            {
                TreeNode node = FindNode(e.Element);
                if (node != null)
                {
                    UpdateElementNodeAppearance(node);
                }
            }
        }

        /// <summary>
        /// The node is removed from the tree, and the ids of the removed element and of all it
        /// holds leave nodesById, so an undone delete can populate them again.
        /// </summary>
        private void ElementRemovedHandlingMethod(object sender, ModelElementEventArgs e)
        {
            TreeNode node = FindNode(e.Element);
            if (node != null)
            {
                tvModelView.BeginUpdate();
                try
                {
                    node.Remove();
                }
                finally
                {
                    tvModelView.EndUpdate();
                }
            }

            // Runs whether or not a node was found, so stale ids never stay behind.
            RemoveNodeIds(e.Element);

            // Repoints the properties window and the commands, since the removed node may have
            // been the selected one.
            OnSelect();
        }

        private void RemoveNodeIds(ModelElement element)
        {
            // Dictionary.Remove ignores ids that are not present. The recursion then clears every
            // descendant's id.
            nodesById.Remove(element.Id);
            foreach (ModelElement childElement in element.Elements)
            {
                RemoveNodeIds(childElement);
            }
        }

        private TreeNode FindNode(ModelElement element)
        {
            return FindNode(element.Id);
        }

        private TreeNode FindNode(int id)
        {
            TreeNode node = null;
            // Leaves node null when the id is not mapped, so callers must check for null.
            nodesById.TryGetValue(id, out node);
            return node;
        }

        private DataObject GetDataObject(ModelElement element)
        {
            DataObject data = new DataObject();
            // Keyed by the ModelElement type; DragOver and DragDrop read the element back with the
            // same key.
            data.SetData(typeof(ModelElement), element);
            return data;
        }

        private string GetNodeTooltip(ModelElement element)
        {
            string nodeTooltip;
            if (element == null || element.Errors.Count == 0)
            {
                // No element or no errors gives an empty tooltip, which shows nothing.
                nodeTooltip = string.Empty;
            }
            else
            {
                // Builds one line for each error, padded with spaces. For example, a warning "A"
                // and an error "B" give " [Warning] A " and " [Error] B ", joined by a newline;
                // the bracketed text is the ErrorLevel's string form.
                string[] items = new string[element.Errors.Count];
                int i = 0;
                foreach (ModelElementError error in element.Errors)
                {
                    items[i] = string.Format(" [{0}] {1} ", error.ErrorLevel, error.Message);
                    i++;
                }

                nodeTooltip = string.Join("\n", items);
            }

            return nodeTooltip;
        }

        internal static IEnumerable<IMappedField> GetRemainingFields(TypeElement typeElement)
        {
            // Declared fields sorted by name. The query and the filter below run lazily, each time
            // the result is enumerated.
            IEnumerable<IMappedField> query = from mappedField in typeElement.MappedType.DeclaredFields
                                              orderby mappedField.Name
                                              select mappedField;

            foreach (IMappedField mappedField in query)
            {
                // Keeps only fields whose name has no element in the type yet. The lookup is by
                // name alone, so a property element with the same name also hides the field.
                if (typeElement.Elements.Find(mappedField.Name) == null)
                {
                    yield return mappedField;
                }
            }
        }

        internal static IEnumerable<IMappedProperty> GetRemainingProperties(TypeElement typeElement)
        {
            // Same as GetRemainingFields, for declared properties.
            IEnumerable<IMappedProperty> query = from mappedProperty in typeElement.MappedType.DeclaredProperties
                                                 orderby mappedProperty.Name
                                                 select mappedProperty;

            foreach (IMappedProperty mappedProperty in query)
            {
                if (typeElement.Elements.Find(mappedProperty.Name) == null)
                {
                    yield return mappedProperty;
                }
            }
        }

        private void ModelFileClosedHandlingMethod(object sender, EventArgs e)
        {
            // Rebuilds the tree for the closed model, which leaves it empty when no model is open.
            // The context menu is then detached and the model-only toolbar buttons are disabled.
            Populate();

            tvModelView.ContextMenuStrip = null;
            tsbAddAssembly.Enabled = false;
            tsbRefresh.Enabled = false;
        }

        private void ModelFileOpenedHandlingMethod(object sender, EventArgs e)
        {
            // The tree is built before the handlers are hooked, so the first change events find
            // every node already mapped.
            Populate();

            IDE.Model.ElementAdded += this.ElementAddedHandlingMethod;
            IDE.Model.ElementParentChanged += this.ElementParentChangedHandlingMethod;
            IDE.Model.ElementRemoved += this.ElementRemovedHandlingMethod;
            IDE.Model.Undone += this.ModelUndoneHandlingMethod;
            IDE.Model.ElementNameChanged += this.ElementNameChangedHandlingMethod;
            IDE.Model.ElementPropertyChanged += this.ElementPropertyChangedHandlingMethod;
            // Any model change redraws every node, so error icons and colours follow validation.
            // Refreshed also rebuilds the commands.
            IDE.Model.Changed += delegate(object a, EventArgs b) { RefreshElementNodesAppearance(); };
            IDE.Model.Refreshed += delegate(object a, EventArgs b) { RefreshElementNodesAppearance(); UpdateCommands(); };

            // The context menu and the two toolbar buttons are live only while a model is open.
            tvModelView.ContextMenuStrip = cmsModelView;
            tsbAddAssembly.Enabled = true;
            tsbRefresh.Enabled = true;
        }

        private void ModelUndoneHandlingMethod(object sender, EventArgs e)
        {
            // An undo may touch any part of the model, so the whole tree is rebuilt. The Selected
            // and Expanded flags on the elements restore selection and expansion.
            Populate();
        }

        private void OnSelect()
        {
            // Makes this document the properties window's client, which then reads the selection
            // through GetSelectedObjects, and rebuilds the context menu for the new selection.
            IDE.PropertiesWindow.Client = this;
            UpdateCommands();
        }

        /// <summary>
        /// Clears and rebuilds the whole tree and the id map from the current model. The populating
        /// flag stops AfterSelect from pushing the temporary selections made here back into the
        /// model or the properties window. The finally block resets the flag, then shows the new
        /// selection in the properties window and refreshes commands, even on the early returns.
        /// </summary>
        private void Populate()
        {
            tvModelView.BeginUpdate();
            try
            {
                populating = true;
                nodeToSelect = null;

                // Both the tree and the id map are emptied, so PopulateElement can add every id
                // again without duplicate-key errors.
                tvModelView.Nodes.Clear();
                nodesById.Clear();

                // With no model open, the tree is left empty. The finally block still clears the
                // flag, empties the properties window and updates commands.
                if (IDE.Model == null)
                {
                    return;
                }

                TreeNode modelNode = new TreeNode("Persistence Model");
                modelNode.Tag = IDE.Model;
                tvModelView.Nodes.Add(modelNode);
                // Called only after the root has been added, because it writes to Nodes[0].
                UpdateModelNodeAppearance();

                // Only assemblies are walked here; PopulateElement recurses into their namespaces,
                // types and members.
                foreach (AssemblyElement element in IDE.Model.GetElements(typeof(AssemblyElement)))
                {
                    TreeNode node = PopulateElement(element);
                    if (node == null)
                    {
                        return;
                    }

                    modelNode.Nodes.Add(node);

                    // Selection is reset after each assembly while populating is true, so
                    // AfterSelect ignores it. The final choice is the flagged node if any element
                    // was marked Selected, otherwise the last assembly's node.
                    if (nodeToSelect != null)
                    {
                        tvModelView.SelectedNode = nodeToSelect;
                    }
                    else
                    {
                        tvModelView.SelectedNode = node;
                    }
                }

                // Sort also reselects while populating is still true. The finally block then
                // publishes the final selection once through OnSelect.
                Sort();
            }
            finally
            {
                populating = false;
                tvModelView.EndUpdate();
                OnSelect();
            }
        }

        private TreeNode PopulateElement(ModelElement element)
        {
            TreeNode parentNode = null;
            if (element.Parent != null)
            {
                // The parent's node is found because parents are populated before their children,
                // both here and when ElementAdded fires for a child of a mapped element.
                nodesById.TryGetValue(element.Parent.Id, out parentNode);
            }

            TreeNode node = CreateElementNode(element);

            if (element.Expanded)
            {
                // Applies the element's stored expansion state, which the collapse and expand
                // handlers keep up to date.
                node.Expand();
            }
            else
            {
                node.Collapse();
            }

            if (element.Selected)
            {
                // Records the flagged node; Populate selects it once the assemblies have been
                // attached.
                nodeToSelect = node;
            }

            if (parentNode != null)
            {
                parentNode.Nodes.Add(node);
            }

            // The node is mapped before the children recurse, so each child's lookup of its parent
            // succeeds.
            nodesById.Add(element.Id, node);

            #region Load elements recursively

            foreach (ModelElement childElement in element.Elements)
            {
                PopulateElement(childElement);
            }

            #endregion Load elements recursively

            // Returns the node whether or not it was attached; callers attach root-level nodes
            // themselves.
            return node;
        }

        private void RefreshElementNodesAppearance()
        {
            tvModelView.BeginUpdate();
            try
            {
                // Walks the id map rather than the tree, so nodes that are currently detached are
                // redrawn as well.
                foreach (TreeNode node in nodesById.Values)
                {
                    if (node.Tag is ModelElement)
                    {
                        UpdateElementNodeAppearance(node);
                    }
                }
            }
            finally
            {
                tvModelView.EndUpdate();
            }
        }

        private void SetNodeImage(TreeNode node, ImageIndex imageIndex)
        {
            // The enum value is used directly as the imageList1 index, so the ImageIndex enum
            // order must match the order of the image strip.
            node.ImageIndex = (int)imageIndex;
            node.SelectedImageIndex = (int)imageIndex;
        }

        private void StartLabelEdit()
        {
            tvModelView.StartLabelEdit();
        }

        private void UpdateAvailableTypes()
        {
            // Both submenus are cleared on every call, so a stale list never survives a selection
            // change.
            tsmiAddClass.DropDownItems.Clear();
            tsmiAddStruct.DropDownItems.Clear();

            List<ToolStripMenuItem> classMenuItems = new List<ToolStripMenuItem>();
            List<ToolStripMenuItem> structMenuItems = new List<ToolStripMenuItem>();

            NamespaceElement nsElement = SelectedElement as NamespaceElement;
            // The lists are built only for a selected namespace whose assembly has loaded mapped
            // data.
            if (nsElement != null && nsElement.Assembly.MappedAssembly != null)
            {
                foreach (IMappedType mappedType in nsElement.Assembly.MappedAssembly.Types)
                {
                    // Offers types that belong to this namespace and have no element of the same
                    // name in it yet.
                    if (nsElement.Elements.Find(mappedType.Name) == null && mappedType.Namespace == nsElement.Name)
                    {
                        Image image;
                        if (mappedType.IsValueType)
                        {
                            // Structures have no warning variant; classes use the warning icon
                            // when the type has tooltip text.
                            image = mappedType.IsPublic ? Properties.Resources.Structure : Properties.Resources.InternalStructure;
                        }
                        else
                        {
                            if (mappedType.IsPublic)
                            {
                                image = mappedType.ToolTip == null ? Properties.Resources.Class : Properties.Resources.ClassWarning;
                            }
                            else
                            {
                                image = mappedType.ToolTip == null ? Properties.Resources.InternalClass : Properties.Resources.InternalClassWarning;
                            }
                        }

                        ToolStripMenuItem menuItem = new ToolStripMenuItem(mappedType.DisplayName, image,
                            delegate(object sender, EventArgs e)
                            {
                                // The type is read back from the clicked item's Tag. A value type
                                // is added as a structure, anything else as a class. The new
                                // element is then selected and the context menu is closed.
                                IMappedType mappedTypeSource = (sender as ToolStripMenuItem).Tag as IMappedType;

                                TypeElement element;
                                if (mappedTypeSource.IsValueType)
                                {
                                    element = IDE.Model.AddNewStructure(nsElement, mappedTypeSource.Name);
                                }
                                else
                                {
                                    element = IDE.Model.AddNewClass(nsElement, mappedTypeSource.Name);
                                }

                                Select(element);
                                cmsModelView.Hide();
                            });
                        menuItem.ToolTipText = mappedType.ToolTip;
                        menuItem.Tag = mappedType;

                        if (mappedType.IsValueType)
                        {
                            structMenuItems.Add(menuItem);
                        }
                        else
                        {
                            classMenuItems.Add(menuItem);
                        }
                    }
                }

                // Both lists are sorted by item text with a culture-aware string comparison.
                structMenuItems.Sort(delegate(ToolStripMenuItem x, ToolStripMenuItem y) { return x.Text.CompareTo(y.Text); });
                classMenuItems.Sort(delegate(ToolStripMenuItem x, ToolStripMenuItem y) { return x.Text.CompareTo(y.Text); });

                tsmiAddClass.DropDownItems.AddRange(classMenuItems.ToArray());
                tsmiAddStruct.DropDownItems.AddRange(structMenuItems.ToArray());

                // An empty submenu leaves its item disabled.
                tsmiAddClass.Enabled = tsmiAddClass.DropDownItems.Count > 0;
                tsmiAddStruct.Enabled = tsmiAddStruct.DropDownItems.Count > 0;
            }
        }

        private void UpdateAvailableFields()
        {
            tsmiAddField.DropDownItems.Clear();

            TypeElement typeElement = SelectedElement as TypeElement;
            if (typeElement != null && typeElement.MappedType != null)
            {
                foreach (IMappedField mappedField in GetRemainingFields(typeElement))
                {
                    ToolStripMenuItem menuItem = CreateMenuItem(mappedField);
                    menuItem.Click += delegate(object sender, EventArgs e)
                        {
                            // The click handler reads the field name from the Tag, which is
                            // replaced below by the name after CreateMenuItem stored the mapped
                            // field there.
                            FieldElement element = IDE.Model.AddNewField(typeElement, (sender as ToolStripMenuItem).Tag.ToString());
                            Select(element);
                            cmsModelView.Hide();
                        };
                    menuItem.Tag = mappedField.Name;

                    tsmiAddField.DropDownItems.Add(menuItem);
                }
            }

            // Disabled when no type is selected or every declared field already has an element.
            tsmiAddField.Enabled = tsmiAddField.DropDownItems.Count > 0;
        }

        private void UpdateAvailableNamespaces()
        {
            tsmiAddNamespace.DropDownItems.Clear();

            AssemblyElement assemblyElement = SelectedElement as AssemblyElement;
            if (assemblyElement != null && assemblyElement.MappedAssembly != null)
            {
                List<ToolStripMenuItem> menuItems = new List<ToolStripMenuItem>();
                // Offers each namespace name of the mapped assembly that has no element in the
                // assembly yet.
                foreach (string name in assemblyElement.MappedAssembly.Namespaces)
                {
                    if (assemblyElement.Elements.Find(name) == null)
                    {
                        ToolStripMenuItem menuItem = new ToolStripMenuItem(name, Properties.Resources.Namespace_, delegate(object sender, EventArgs e)
                            {
                                // The namespace name is the item text itself; the new namespace
                                // element is then selected.
                                NamespaceElement element = IDE.Model.AddNewNamespace(assemblyElement, (sender as ToolStripMenuItem).Text);
                                Select(element);
                            });
                        menuItems.Add(menuItem);
                    }
                }

                menuItems.Sort(delegate(ToolStripMenuItem x, ToolStripMenuItem y) { return x.Text.CompareTo(y.Text); });

                tsmiAddNamespace.DropDownItems.AddRange(menuItems.ToArray());
            }

            tsmiAddNamespace.Enabled = tsmiAddNamespace.DropDownItems.Count > 0;
        }

        private void UpdateAvailableProperties()
        {
            tsmiAddProperty.DropDownItems.Clear();

            TypeElement typeElement = SelectedElement as TypeElement;
            if (typeElement != null && typeElement.MappedType != null)
            {
                foreach (IMappedProperty mappedProperty in GetRemainingProperties(typeElement))
                {
                    ToolStripMenuItem menuItem = CreateMenuItem(mappedProperty);
                    menuItem.Click += delegate(object sender, EventArgs e)
                    {
                        // The property name is read from the IMappedProperty that CreateMenuItem
                        // left in the Tag.
                        PropertyElement element = IDE.Model.AddNewProperty(typeElement, ((sender as ToolStripMenuItem).Tag as IMappedProperty).Name);
                        Select(element);
                        cmsModelView.Hide();
                    };

                    tsmiAddProperty.DropDownItems.Add(menuItem);
                }
            }

            tsmiAddProperty.Enabled = tsmiAddProperty.DropDownItems.Count > 0;
        }

        private void UpdateCommands()
        {
            // Available hides an item entirely, while Enabled only greys it out.
            bool hasElementSelected = SelectedElement != null;

            // Add Assembly appears only on the model root node.
            tsmiAddAssembly.Available = tvModelView.SelectedNode != null && tvModelView.SelectedNode.Tag is Model;
            // The model's CanParent rule decides which kinds of child the selected element can
            // hold, and therefore which add items appear.
            tsmiAddNamespace.Available = hasElementSelected && SelectedElement.CanParent(typeof(NamespaceElement));
            tsmiAddClass.Available = hasElementSelected && SelectedElement.CanParent(typeof(TypeElement));
            tsmiAddStruct.Available = hasElementSelected && SelectedElement.CanParent(typeof(TypeElement));
            tsmiAddField.Available = hasElementSelected && SelectedElement.CanParent(typeof(FieldElement));
            tsmiAddProperty.Available = hasElementSelected && SelectedElement.CanParent(typeof(PropertyElement));
            // Batch add appears wherever adding a field does.
            tsmiBatchAdd.Available = tsmiAddField.Available;

            tsmiRename.Enabled = hasElementSelected && CanRename(SelectedElement);

            #region Promote commands

            // Promotion is offered on the opposite kind: a property can become a field and a field
            // a property.
            tsmiPromoteToField.Available = SelectedElement is PropertyElement;
            tsmiPromoteToProperty.Available = SelectedElement is FieldElement;

            tsmiShowErrorHelp.Enabled = SelectedElement != null && SelectedElement.Errors.Count > 0;

            #endregion Promote commands

            // The submenus are rebuilt after the Available flags are set, because the promote
            // builders return early when their item is hidden.
            UpdateAvailableNamespaces();
            UpdateAvailableTypes();
            UpdateAvailableProperties();
            UpdateAvailableFields();
            UpdatePromoteToFieldItems();
            UpdatePromoteToPropertyItems();

            UpdateGotoCommands();

            IEditCommands editTarget = this;
            // Follows the same rule as CanDeleteCore, through the IEditCommands interface.
            tsmiDelete.Enabled = editTarget.CanDelete;
            // Must run after the field and property submenus are built, because it reads their
            // Enabled state.
            tsmiBatchAdd.Enabled = tsmiAddField.Enabled || tsmiAddProperty.Enabled;

            CommandManager.HideDummySeparators(cmsModelView.Items);
        }

        private void UpdateElementNodeAppearance(TreeNode node)
        {
            ModelElement element = node.Tag as ModelElement;

            // The element's display name is the default text; field and property nodes replace it
            // with the format-dependent text below.
            node.Text = element.DisplayName;

            bool hasFatalError = false;
            // Walks from the element up through its ancestors. A fatal error anywhere above marks
            // the node unavailable; for example, a fatal error on a namespace gives its classes
            // the unavailable icon.
            for (ModelElement current = element; current != null; current = current.Parent)
            {
                if (current.Errors.HasFatalErrors)
                {
                    hasFatalError = true;
                    break;
                }
            }

            if (element is AssemblyElement)
            {
                AssemblyElement assemblyElement = element as AssemblyElement;
                // A null MappedAssembly means the assembly could not be loaded, so it gets the
                // unavailable icon. The assembly branch does not use hasFatalError.
                if (assemblyElement.MappedAssembly == null)
                {
                    SetNodeImage(node, ImageIndex.UnavailableAssembly);
                }
                else
                {
                    SetNodeImage(node, assemblyElement.MappedAssembly.IsSystemAssembly ? ImageIndex.SystemAssembly : ImageIndex.Assembly);
                }

                // The References subtree is kept only while the file at the assembly's path
                // exists.
                if (File.Exists(assemblyElement.Path))
                {
                    // The References node is recognised as a first child carrying the References
                    // image. It is inserted at position 0 when it is missing.
                    if (node.Nodes.Count == 0 || node.Nodes[0].ImageIndex != (int)ImageIndex.References)
                    {
                        // Insert references node
                        TreeNode referencesNode = CreateNode("References", (int)ImageIndex.References, null);
                        node.Nodes.Insert(0, referencesNode);
                    }

                    // Reference nodes are rebuilt on every redraw, so they follow changes to the
                    // reference list.
                    node.Nodes[0].Nodes.Clear();
                    foreach (AssemblyReference reference in assemblyElement.References)
                    {
                        // Special case for System.Configuration
                        if (reference.AssemblyName.Name != "System.Configuration")
                        {
                            // Insert reference subnode
                            TreeNode referenceNode = CreateNode(reference.AssemblyName.Name, (int)ImageIndex.ReferencedAssembly, reference);
                            // Unresolved references keep their name but get the unavailable icon.
                            if (!reference.Resolved)
                            {
                                SetNodeImage(referenceNode, ImageIndex.UnavailableReferenceAssembly);
                            }
                            node.Nodes[0].Nodes.Add(referenceNode);
                        }
                    }
                }
                else
                {
                    // When the file is gone, an existing References node is removed.
                    if (node.Nodes.Count > 0 && node.Nodes[0].ImageIndex == (int)ImageIndex.References)
                    {
                        node.Nodes[0].Remove();
                    }
                }
            }
            else if (element is NamespaceElement)
            {
                // A namespace uses the unavailable icon only when a fatal error exists on it or
                // above it.
                SetNodeImage(node, hasFatalError ? ImageIndex.UnavailableNamespace : ImageIndex.Namespace);
            }
            else if (element is ClassElement)
            {
                ClassElement classElement = element as ClassElement;
                // A missing mapped type or an inherited fatal error gives the unavailable icon;
                // otherwise the icon follows the type's public flag.
                if (hasFatalError || classElement.MappedType == null)
                {
                    SetNodeImage(node, ImageIndex.UnavailableClass);
                }
                else
                {
                    if (classElement.MappedType.IsPublic)
                    {
                        SetNodeImage(node, ImageIndex.PublicClass);
                    }
                    else
                    {
                        SetNodeImage(node, ImageIndex.InternalClass);
                    }
                }
            }
            else if (element is StructElement)
            {
                StructElement structElement = element as StructElement;
                // Same rule as for classes, with the structure icons.
                if (hasFatalError || structElement.MappedType == null)
                {
                    SetNodeImage(node, ImageIndex.UnavailableStruct);
                }
                else
                {
                    if (structElement.MappedType.IsPublic)
                    {
                        SetNodeImage(node, ImageIndex.PublicStruct);
                    }
                    else
                    {
                        SetNodeImage(node, ImageIndex.InternalStruct);
                    }
                }
            }
            else if (element is FieldElement)
            {
                FieldElement fieldElement = element as FieldElement;
                if (hasFatalError || fieldElement.MappedField == null)
                {
                    SetNodeImage(node, ImageIndex.UnavailableField);
                }
                else
                {
                    // Member text comes from the mapped field in the current display format, such
                    // as the name alone or the full signature.
                    node.Text = DisplayManager.GetDisplayName(MemberDisplayFormat, fieldElement.MappedField);

                    // Public and Private map directly, ProtectedInternal shares the protected icon
                    // and any other visibility gets the internal icon.
                    if (fieldElement.MappedField.MemberVisibility == MemberVisibility.Public)
                    {
                        SetNodeImage(node, ImageIndex.PublicField);
                    }
                    else if (fieldElement.MappedField.MemberVisibility == MemberVisibility.Private)
                    {
                        SetNodeImage(node, ImageIndex.PrivateField);
                    }
                    else if (fieldElement.MappedField.MemberVisibility == MemberVisibility.Protected || fieldElement.MappedField.MemberVisibility == MemberVisibility.ProtectedInternal)
                    {
                        SetNodeImage(node, ImageIndex.ProtectedField);
                    }
                    else
                    {
                        SetNodeImage(node, ImageIndex.InternalField);
                    }
                }
            }
            else if (element is PropertyElement)
            {
                PropertyElement propertyElement = element as PropertyElement;
                if (hasFatalError || propertyElement.MappedProperty == null)
                {
                    SetNodeImage(node, ImageIndex.UnavailableProperty);
                }
                else
                {
                    // Same text and visibility rules as for fields, with the property icons.
                    node.Text = DisplayManager.GetDisplayName(MemberDisplayFormat, propertyElement.MappedProperty);

                    if (propertyElement.MappedProperty.MemberVisibility == MemberVisibility.Public)
                    {
                        SetNodeImage(node, ImageIndex.PublicProperty);
                    }
                    else if (propertyElement.MappedProperty.MemberVisibility == MemberVisibility.Private)
                    {
                        SetNodeImage(node, ImageIndex.PrivateProperty);
                    }
                    else if (propertyElement.MappedProperty.MemberVisibility == MemberVisibility.Protected || propertyElement.MappedProperty.MemberVisibility == MemberVisibility.ProtectedInternal)
                    {
                        SetNodeImage(node, ImageIndex.ProtectedProperty);
                    }
                    else
                    {
                        SetNodeImage(node, ImageIndex.InternalProperty);
                    }
                }
            }
            else
            {
                // Any other element kind gets the broken-image icon at index 0.
                SetNodeImage(node, ImageIndex.BrokenImage);
            }

            if (node.Parent != null && element.Errors.Count > 0)
            {
                // Any error, warning or message expands the parent, so a flagged element is not
                // hidden inside a collapsed node.
                node.Parent.Expand();
            }

            // State images come from imageList2: 0 is the hint, 1 the warning and 2 the error
            // image; -1 shows none. Errors outrank warnings, which outrank messages.
            if (element.Errors.HasErrors || element.Errors.HasFatalErrors)
            {
                node.StateImageIndex = 2;
                node.ForeColor = Color.Firebrick;
            }
            else if (element.Errors.WarningCount > 0)
            {
                node.StateImageIndex = 1;
                node.ForeColor = Color.DarkGoldenrod;
            }
            else if (element.Errors.MessageCount > 0)
            {
                node.StateImageIndex = 0;
                node.ForeColor = Color.RoyalBlue;
            }
            else
            {
                node.StateImageIndex = -1;
                node.ForeColor = tvModelView.ForeColor;
            }

            // The tooltip lists every error entry, or is empty when there is none.
            node.ToolTipText = GetNodeTooltip(element);
        }

        private void UpdateGotoCommands()
        {
            TypeElement typeElement = SelectedElement as TypeElement;
            // Both go-to items are shown only for a type element with loaded mapped type data.
            tsmiGoToBaseClass.Available = typeElement != null && typeElement.MappedType != null;
            tsmiGoToDerivedClass.Available = tsmiGoToBaseClass.Available;

            tsmiGoToBaseClass.Text = string.Empty;
            if (typeElement == null || typeElement.MappedType == null)
            {
                return;
            }

            // Enabled only when the type has a base type. The text then names it, for example "Go
            // To Base Class 'Shapes.Shape'", and the item stays enabled only if that base type has
            // an element in the model.
            tsmiGoToBaseClass.Enabled = typeElement != null && typeElement.MappedType.BaseType != null;
            tsmiGoToBaseClass.Text = "Go To Base Class";
            if (tsmiGoToBaseClass.Enabled)
            {
                tsmiGoToBaseClass.Text += string.Format(" '{0}'", typeElement.MappedType.BaseType.FullDisplayName);
                tsmiGoToBaseClass.Enabled = IDE.Model.FindTypeElement(typeElement.MappedType.BaseType) != null;
            }

            tsmiGoToDerivedClass.DropDownItems.Clear();

            // Scans every type element in the model for direct subclasses, matched on the base
            // type's FriendlyName against this type's FriendlyName.
            foreach (ModelElement element in IDE.Model.GetElements(typeof(TypeElement)))
            {
                TypeElement otherElement = (TypeElement)element;

                if (otherElement != typeElement)
                {
                    if (otherElement.MappedType != null)
                    {
                        if (otherElement.MappedType.BaseType != null)
                        {
                            if (otherElement.MappedType.BaseType.FriendlyName == typeElement.MappedType.FriendlyName)
                            {
                                ToolStripMenuItem menuItem = new ToolStripMenuItem(otherElement.MappedType.FullDisplayName, Properties.Resources.Class);
                                menuItem.Image = otherElement.MappedType.IsPublic ? Properties.Resources.Class : Properties.Resources.InternalClass;
                                menuItem.Enabled = IDE.Model.FindTypeElement(otherElement.MappedType) != null;
                                // The Tag holds the element id, which the click handler resolves
                                // through nodesById to select the node.
                                menuItem.Tag = otherElement.Id;
                                menuItem.Click += delegate(object sender, EventArgs e)
                                {
                                    TreeNode otherNode = FindNode((int)(sender as ToolStripMenuItem).Tag);
                                    if (otherNode != null)
                                    {
                                        tvModelView.SelectedNode = otherNode;
                                    }
                                };
                                tsmiGoToDerivedClass.DropDownItems.Add(menuItem);
                            }
                        }
                    }
                }
            }

            // Derived Class is greyed out when no type in the model derives directly from this
            // one.
            tsmiGoToDerivedClass.Enabled = tsmiGoToDerivedClass.DropDownItems.Count > 0;

            CommandManager.HideDummySeparators(cmsModelView.Items);
        }

        private void UpdateModelNodeAppearance()
        {
            int imageIndex = (int)ImageIndex.Model;
            // Assumes the model root is Nodes[0], as Populate adds it.
            tvModelView.Nodes[0].ImageIndex = imageIndex;
            tvModelView.Nodes[0].SelectedImageIndex = imageIndex;
        }

        private void UpdatePromoteToFieldItems()
        {
            tsmiPromoteToField.DropDownItems.Clear();

            // UpdateCommands shows this item only for a selected property, and must set that flag
            // before this runs.
            if (!tsmiPromoteToField.Available)
            {
                return;
            }

            // The candidates are the remaining fields of the property's parent type, named in each
            // item's Tag.
            TypeElement typeElement = SelectedElement.Parent as TypeElement;
            if (typeElement != null && typeElement.MappedType != null)
            {
                foreach (IMappedField mappedField in GetRemainingFields(typeElement))
                {
                    ToolStripMenuItem menuItem = CreateMenuItem(mappedField);
                    menuItem.Click += delegate(object sender, EventArgs e)
                    {
                        // Turns the selected property into a field element for the chosen field
                        // name, then selects the result.
                        FieldElement element = IDE.Model.PromoteToField(SelectedElement as PropertyElement, (sender as ToolStripMenuItem).Tag.ToString());
                        Select(element);
                    };
                    menuItem.Tag = mappedField.Name;

                    tsmiPromoteToField.DropDownItems.Add(menuItem);
                }
            }

            tsmiPromoteToField.Enabled = tsmiPromoteToField.DropDownItems.Count > 0;
        }

        private void UpdatePromoteToPropertyItems()
        {
            tsmiPromoteToProperty.DropDownItems.Clear();

            // Shown only for a selected field; the candidates are the remaining properties of its
            // parent type.
            if (!tsmiPromoteToProperty.Available)
            {
                return;
            }

            TypeElement typeElement = SelectedElement.Parent as TypeElement;
            if (typeElement != null && typeElement.MappedType != null)
            {
                foreach (IMappedProperty mappedProperty in GetRemainingProperties(typeElement))
                {
                    ToolStripMenuItem menuItem = CreateMenuItem(mappedProperty);
                    menuItem.Click += delegate(object sender, EventArgs e)
                    {
                        // Turns the selected field into a property element for the chosen property
                        // name, then selects the result.
                        PropertyElement element = IDE.Model.PromoteToProperty(SelectedElement as FieldElement, (sender as ToolStripMenuItem).Tag.ToString());
                        Select(element);
                    };
                    menuItem.Tag = mappedProperty.Name;

                    tsmiPromoteToProperty.DropDownItems.Add(menuItem);
                }
            }

            tsmiPromoteToProperty.Enabled = tsmiPromoteToProperty.DropDownItems.Count > 0;
        }

        #endregion Model View Manipulation Methods

        private void tsmiShowErrorHelp_Click(object sender, EventArgs e)
        {
            // Opens the shared help form on the element's first error only. UpdateCommands enables
            // this item only when at least one error exists.
            ErrorHelpForm.Default.Error = SelectedElement.Errors[0];
            ErrorHelpForm.Default.ShowDialog();
        }

        #endregion Methods
    }
}

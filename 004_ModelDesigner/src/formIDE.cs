/*
 * The designer's main window: it builds the menus, toolbar, status bar and docking panes, and
 * sends menu, toolbar and context-menu actions to handlers through one shared CommandManager. Each
 * Register*Commands method binds command names to one or more tool strip items and subscribes
 * handlers to the manager's CommandExecuting and Update events. Every executing handler sees every
 * command and returns early unless the name starts with its own prefix, such as "View." or
 * "Edit.". Opening, saving and closing a model go through the IDE configuration object, and
 * EnsureSaved guards each step that would drop unsaved changes. A hidden settings file next to the
 * model records its documents and which one is active, and a counter makes the wait cursor nest
 * correctly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using MP.Environment;
using FENLEVIA.Karvonite.Modeling;
using ModelDesigner.Documents;
using ModelDesigner.Presentation;
using ModelDesigner.Rendering;
using ModelDesigner.Tools;
using TD.SandDock;
using MP.UndoSystem;
using IDE = ModelDesigner.Properties.IDEConfiguration;

namespace ModelDesigner
{
	/// <summary>
	/// Represents the Persistence Model Designer's IDE.
	/// </summary>
	public class formIDE : Form
	{
		#region Designer Constants

		/// <summary>
		/// Extension for the per-model settings file; Path.ChangeExtension puts it on the model's
		/// file name, so "Orders.model" becomes "Orders.kvtmodelsettings" in the same folder.
		/// </summary>
		private const String modelSettingsFile = "kvtmodelsettings";

		#endregion

		#region Designer Fields

		/// <summary>
		/// Owns the designer components created with a container, such as cmsWindow; Dispose
		/// releases them.
		/// </summary>
		private IContainer components;
		private MenuStrip menuStrip1;
		private ToolStripMenuItem tsmiFile;
		private ToolStripMenuItem tsmiFileNew;
		private ToolStripMenuItem tsmiFileOpen;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripMenuItem tsmiFileClose;
		private ToolStripMenuItem tsmiFileSave;
		private ToolStripMenuItem tsmiFileSaveAs;
		private ToolStripSeparator toolStripSeparator2;
		private ToolStripMenuItem tsmiFileRecentModels;
		private ToolStripSeparator toolStripSeparator3;
		private ToolStripMenuItem tsmiFileExit;
		private ToolStripSeparator toolStripSeparator4;
		private ToolStripMenuItem tsmiHelp;
		private ToolStripMenuItem tsmiHelpContents;
		private ToolStripMenuItem tsmiHelpIndex;
		private ToolStripMenuItem tsmiHelpAbout;
		private ToolStripSeparator toolStripSeparator6;
		private ToolStripMenuItem tsmiView;
		private ToolStripMenuItem tsmiViewPropertiesWindow;
		private ToolStripSeparator toolStripSeparator8;
		private ToolStripMenuItem tsmiViewErrorList;
		private ToolStrip tsMain;
		private ToolStripButton tsbFileNew;
		private ToolStripButton tsbFileSave;
		private ToolStripSeparator toolStripSeparator9;
		private ToolStripButton tsbViewPropertiesWindow;
		private ToolStripButton tsbViewErrorList;
		private ToolStripMenuItem tsmiEdit;
		private ToolStripMenuItem tsmiEditDelete;
		private ToolStripButton tsbFileOpen;
		private ToolStripMenuItem tsmiEditUndo;
		private ToolStripMenuItem tsmiEditRedo;
		private ToolStripSeparator toolStripSeparator10;
		private ToolStripSeparator toolStripSeparator11;
		private ToolStripMenuItem tsmiEditSelectAll;
		private ToolStripButton tsbEditUndo;
		private ToolStripButton tsbEditRedo;
		private ToolStripSeparator toolStripSeparator12;
		private ToolStripContainer toolStripContainer1;
		private PropertiesWindow propertiesWindow1;
		private SandDockManager sandDockManager1;
		private DockableWindow dwPropertiesWindow;
		private DockableWindow dwErrorList;
		private ErrorList errorList1;
		private ToolStripMenuItem windowToolStripMenuItem;
		private StatusStrip statusStrip1;
		private ToolStripStatusLabel tsslStatus;
		private ToolStripProgressBar tspbProgress;
		private ToolStripStatusLabel tsslErrors;
		private ToolStripStatusLabel tsslWarnings;
		private ToolStripStatusLabel tsslMessages;
		private ToolStripMenuItem tsmiWindowFloating;
		private ToolStripMenuItem tsmiWindowDockable;
		private ToolStripMenuItem tsmiWindowAutoHide;
		private ToolStripMenuItem tsmiWindowHide;
		private ToolStripSeparator toolStripSeparator18;
		private ToolStripMenuItem tsmiWindowAutoHideAll;
		private ToolStripMenuItem tsmiWindowCloseAllDocuments;
		private ToolStripMenuItem tsmiWindowResetWindowLayout;
		private ToolStripMenuItem tsmiModel;
		private ToolStripMenuItem tsmiModelAddAssembly;
		private ToolStripSeparator toolStripSeparator7;
		private ToolStripMenuItem tsmiModelRefresh;
		private ContextMenuStrip cmsWindow;
		private ToolStripMenuItem tsmiWindowFloating2;
		private ToolStripMenuItem tsmiWindowDockable2;
		private ToolStripMenuItem tsmiWindowAutoHide2;
		private ToolStripMenuItem tsmiWindowHide2;
		private DockableWindow dwFindResults;
		private ToolStripSeparator toolStripSeparator13;
		private ToolStripMenuItem tsmiEditFind;
		private Find findResults1;
		private ToolStripMenuItem tsmiViewFindResults;
		private ToolStripMenuItem tsmiModelReferencePaths;

		#endregion

		#region Designer Methods

		/// <summary>
		/// Binds the three pane commands to their menu items and, where one exists, a toolbar
		/// button, so both trigger the same handler.
		/// </summary>
		private void RegisterViewCommands()
		{
			commands.Add("View.ErrorList", tsmiViewErrorList, tsbViewErrorList);
			commands.Add("View.FindResults", tsmiViewFindResults);
			commands.Add("View.PropertiesWindow", tsmiViewPropertiesWindow, tsbViewPropertiesWindow);
			commands.CommandExecuting += new CommandCancelEventHandler(ViewCommandExecutingHandlingMethod);
		}

		/// <summary>
		/// Opens the dock pane that matches the command and gives focus to the tool control inside
		/// it.
		/// </summary>
		private void ViewCommandExecutingHandlingMethod(CommandManager sender, CommandCancelEventArgs e)
		{
			if (!e.Command.Name.StartsWith("View."))
				return;

			DockControl target = null;

			if (e.Command.Name == "View.ErrorList")
				target = dwErrorList;
			else if (e.Command.Name == "View.FindResults")
				target = dwFindResults;
			else if (e.Command.Name == "View.PropertiesWindow")
				target = dwPropertiesWindow;

			// A "View." name with no matching pane leaves target null, so nothing happens.
			if (target != null)
			{
				target.Open();
				// InitializeComponent adds each tool control as the only child of its pane, so
				// index 0 is that control.
				target.Controls[0].Focus();
			}
		}

		private void RegisterHelpCommands()
		{
			commands.Add("Help.About", tsmiHelpAbout);
			commands.CommandExecuting += new CommandCancelEventHandler(HelpCommandExecutingHandlingMethod);
		}

		/// <summary>
		/// Only About is routed here; Help Contents and Index are wired directly to Click in
		/// InitializeComponent and are hidden.
		/// </summary>
		private void HelpCommandExecutingHandlingMethod(CommandManager sender, CommandCancelEventArgs e)
		{
			if (!e.Command.Name.StartsWith("Help."))
				return;

			if (e.Command.Name == "Help.About")
				AboutForm.Default.ShowDialog();
		}
		
		/// <summary>
		/// Registers IDE File commands.
		/// </summary>
		private void RegisterFileCommands()
		{
			// Registered so the Update handler can disable the submenu when the recent list is
			// empty; its entries are rebuilt each time the menu bar activates.
			commands.Add("File.RecentModels", tsmiFileRecentModels);
			commands.Update += new CommandManagerEventHandler(FileCommandsUpdateHandlingMethod);
			menuStrip1.MenuActivate += new EventHandler(PrepareFileMenuHandlingMethod);
		}

		private void FileCommandsUpdateHandlingMethod(Object sender, EventArgs e)
		{
			// Runs on each Update, so the submenu turns enabled as soon as a save adds a first
			// entry.
			commands["File.RecentModels"].Enabled = IDE.RecentModels.Count > 0;
		}

		private void OpenRecentProjectHandlingMethod(Object sender, EventArgs e)
		{
			// Tag holds the full path that PrepareFileMenuHandlingMethod stored on the item.
			String fileName = (sender as ToolStripItem).Tag.ToString();
			
			if (!File.Exists(fileName))
			{
				// A file that has gone is dropped from the list instead of opened; the next menu
				// activation rebuilds the submenu without it.
				Dialogs.RemoveFromRecentList(fileName);
				
				return;
			}

			OpenFile(fileName);
		}

		/// <summary>
		/// Rebuilds the Recent submenu each time the menu bar activates, so it reflects entries
		/// that Save added and entries that were removed.
		/// </summary>
		private void PrepareFileMenuHandlingMethod(Object sender, EventArgs e)
		{
			tsmiFileRecentModels.DropDownItems.Clear();
			
			ToolStripMenuItem item;
			Int32 index = 1;

			foreach (String fileName in IDE.RecentModels.GetFileNames())
			{
				// Numbers entries from 1 with an access key, so the third file appears as "&3 "
				// followed by its path and Alt+3 picks it.
				item = new ToolStripMenuItem(String.Format("&{0} {1}", index, fileName));
				item.Tag = fileName;
				item.Click += OpenRecentProjectHandlingMethod;

				tsmiFileRecentModels.DropDownItems.Add(item);

				index++;
			}
		}

		#endregion

		#region Fields

		/// <summary>
		/// Initialize replaces this instance before any command is registered and publishes the new
		/// one as IDE.Commands.
		/// </summary>
		private CommandManager commands = new CommandManager();

		#endregion

		#region Methods

		/// <summary>
		/// Creates a new instance of this class. 
		/// </summary>
		public formIDE()
		{ 
			// Must run first, because Initialize registers the menu and toolbar fields that it
			// creates.
			InitializeComponent();

			// The runtime wiring is skipped while the form is hosted in the designer.
			if (!DesignMode)
			{
				Initialize();
				// Published so other parts of the program can reach the main form through IDE.
				IDE.MainForm = this;

				// Rendering issues
				ToolStripManager.Renderer = Renderer.IDERenderer;
				// Visual styles are turned off so that the renderer set just above draws every
				// tool strip.
				ToolStripManager.VisualStylesEnabled = false;		
				
				// UI Updating
				Application.Idle += delegate { UpdateCommands(); };

				// Title updating
				IDE.ModelFileClosed += delegate { Text = "Persistence Model Designer"; };
				IDE.ModelFileOpened += delegate { UpdateTitle(); };

				// Sets the initial item states at once instead of waiting for the first idle pass.
				UpdateCommands();

				// Active document
				IDE.DocumentManager.OpenDocument(IDE.ModelView);
			}
		}

		#region Methods - Events

		/// <summary>
		/// Last pane reported by DockControlActivated as a DockableWindow; it is null when another
		/// kind of dock control was activated. The Window commands act on it.
		/// </summary>
		private DockableWindow ActiveDockableWindow
		{
			get { return activeDockableWindow; }
			set { activeDockableWindow = value; }
		}
		/// <summary>
		/// Hides surplus separators in any menu that opens. For the Edit menu it also shows the
		/// name of the pending action, e.g. "U&amp;ndo | Rename" when the undo engine can undo an
		/// action named "Rename".
		/// </summary>
		private void DropDownOpeningHandlingMethod(object sender, EventArgs e)
		{
			CommandManager.HideDummySeparators((sender as ToolStripMenuItem).DropDownItems);

			// update undoredo text only for main edit menu
			if (sender == tsmiEdit)
			{
				// redo
				if (IDE.Model == null || !IDE.Model.UndoEngine.CanRedo)
					tsmiEditRedo.Text = "Re&do";
				else
					tsmiEditRedo.Text = "Re&do | " + IDE.Model.UndoEngine.RedoActionName;

				// undo
				if (IDE.Model == null || !IDE.Model.UndoEngine.CanUndo)
					tsmiEditUndo.Text = "U&ndo";
				else
					tsmiEditUndo.Text = "U&ndo | " + IDE.Model.UndoEngine.UndoActionName;
			}
		}

		/// <summary>
		/// Returns true when there is nothing to save, the user chooses No, or chooses Yes and the
		/// model is saved. Returns false for Cancel, or when the model is still unsaved.
		/// </summary>
		private Boolean EnsureSaved()
		{
			// Nothing can be lost when no model is loaded or it has no changes.
			if (IDE.Model == null || !IDE.Model.Modified)
				return true;

			DialogResult result = Dialogs.RequestConfirmation("Do you want to save changes?", true);
			
			if (result == DialogResult.Cancel)
				return false;
			else if (result == DialogResult.Yes)
				Save(false);

			// After Yes, Save may leave the model modified, for example when the dialog was
			// cancelled or the file is read-only; the method then returns false so the caller
			// stops.
			return result == DialogResult.No || !IDE.Model.Modified;
		}

		/// <summary>
		/// Each status icon is shown only while its count is above zero; formIDE_Load subscribes
		/// this handler.
		/// </summary>
		private void ErrorListUpdatedHandlingMethod(Object sender, EventArgs e)
		{
			tsslErrors.Visible = IDE.ErrorList.ErrorCount > 0;
			tsslWarnings.Visible = IDE.ErrorList.WarningCount > 0;
			tsslMessages.Visible = IDE.ErrorList.MessageCount > 0;
		}

		private void Initialize()
		{ 
			commands = new CommandManager();

			IDE.Commands = commands;

			// All handlers hang off the same two events of one manager; the prefix check in each
			// handler keeps them apart.
			RegisterFileCommands();
			RegisterEditCommands(); // before model because model commands use
			RegisterViewCommands();
			RegisterModelCommands();
			RegisterWindowCommands();
			RegisterHelpCommands();

			// Hidding toolstrip separators
			foreach (var item in menuStrip1.Items)
				(item as ToolStripMenuItem).DropDownOpening += DropDownOpeningHandlingMethod;

			// Must exist before the constructor opens IDE.ModelView and before any pane is
			// activated.
			IDE.DocumentManager = new DocumentManager(sandDockManager1);

			// An empty action shows "Ready" in the status bar.
			SetAction("");
		}

		/// <summary>
		/// Restores the active document from the settings file that SaveSettings wrote
		/// (Settings/Documents with an ActiveDocument attribute and Document children). When there
		/// is no such file, nothing is restored.
		/// </summary>
		private void LoadSettings()
		{
			String fname = System.IO.Path.ChangeExtension(IDE.Model.FileName, modelSettingsFile);

			if (!File.Exists(fname))
				return;

			using (System.IO.FileStream stream = new System.IO.FileStream(fname, FileMode.Open, FileAccess.Read))
			{
				XmlDocument xmldoc = new XmlDocument();
				// With no resolver, external DTDs and entities referenced by the file are not
				// fetched.
				xmldoc.XmlResolver = null;
				xmldoc.Load(stream);

				XmlNode docNode = xmldoc["Settings"];
				XmlNode docsNode = docNode["Documents"];

				// Reads the attribute straight away, so a file without the Documents element or
				// this attribute throws here, and OpenFile only restores the cursor.
				Guid active = XmlConvert.ToGuid(docsNode.Attributes["ActiveDocument"].Value);

				foreach (XmlNode node in docsNode)
				{
					Guid guid = XmlConvert.ToGuid(node.Attributes["Guid"].Value);
					String type = node.Attributes["Type"].Value;
				}

				// restore active document
				if (active != Guid.Empty)
				{
					var activedoc = IDE.DocumentManager.Find(active);
					if (activedoc != null)
						IDE.DocumentManager.OpenDocument(activedoc);
				}
			}
		}

		/// <summary>
		/// Opens the model and then reads its settings; LoadSettings needs IDE.Model.FileName, so
		/// the order matters. The finally block resets the cursor even if loading throws, but the
		/// status text then keeps the loading message.
		/// </summary>
		private void OpenFile(String fileName)
		{
			BeginWait();
			
			try
			{
				SetAction(String.Format("Loading model...'{0}'", fileName));
				IDE.Open(fileName);
				LoadSettings();
				UpdateCommands();
				SetAction("");
			}
			finally { EndWait(); }
		}

		/// <summary>
		/// Closes every dockable pane and reopens only Properties on the left and Error List at the
		/// bottom; Find Results stays closed until it is asked for.
		/// </summary>
		private void ResetWindowLayout()
		{
			foreach (var dockControl in sandDockManager1.GetDockControls())
			{
				var dockableWindow = dockControl as DockableWindow;
				if (dockableWindow != null)
					dockableWindow.Close();
			}

			dwPropertiesWindow.OpenDocked(ContainerDockLocation.Left);
			dwErrorList.OpenDocked(ContainerDockLocation.Bottom);
		}

		/// <summary>
		/// Applies the default layout first, so that a failed load of the saved layout still leaves
		/// usable panes.
		/// </summary>
		private void RestoreEnvironmentSettings()
		{
			ResetWindowLayout();

			SuspendLayout();

			try
			{
				try
				{
					// Load configuration of environment
					IDE.Load(this, sandDockManager1);
				}
				catch
				{
					// Any exception from loading is reported and then dropped; the default layout
					// from ResetWindowLayout stays in place.
					Dialogs.ShowError("The application was not able to restore the environment settings.\nLoading will continue using default settings.");
				}

				Refresh();
			}
			finally
			{ ResumeLayout(); }
		}

		/// <summary>
		/// Saves under the model's file name, asking for a name when there is none or when Save As
		/// is forced. An empty name from the dialog skips the save.
		/// </summary>
		private void Save(Boolean forceSaveAs)
		{
			String fileName = IDE.Model.FileName;

			if (String.IsNullOrEmpty(fileName) || forceSaveAs)
				fileName = Dialogs.SaveModelFileDialog("Untitled");

			// Write permition: an existing file, whether the model's own or one chosen through
			// Save As, is checked for read-only.
			if (File.Exists(fileName) && new FileInfo(fileName).IsReadOnly)
			{
				Dialogs.ShowWarning(String.Format(
					"The persistence model file {0} cannot be saved because it is write-protected.", fileName));
				return;
			}

			if (!String.IsNullOrEmpty(fileName))
			{
				SetAction("Save Started...");

				// The status shows "File Saved" only when the model was saved. If Model.Save
				// throws, the recent list and settings are not updated.
				try
				{
					// Save model
					IDE.Model.Save(fileName);
					// Refreshes the title at once, so Save As shows the new file name.
					UpdateTitle();

					// Save recent item
					IDE.RecentModels.Add(fileName);

					// Save settings
					SaveSettings();
				}
				finally
				{ SetAction(IDE.Model.Modified ? "" : "File Saved"); }

                // Refresh properties in case model properties where changed
                IDE.PropertiesWindow.RefreshProperties();
			}
		}
		/// <summary>
		/// Names the model's file, or an untitled one, in the title.
		/// </summary>
		private void UpdateTitle()
		{
			// Example: a model with no file name shows "Untitled." followed by
			// Model.DefaultExtension.
			String fileName = IDE.Model.FileName;
			if (String.IsNullOrEmpty(fileName))
				fileName = "Untitled." + Model.DefaultExtension;

			// GetFileName drops the folder, so only a name like "Orders.model - Persistence Model
			// Designer" is shown.
			Text = Path.GetFileName(fileName) + " - Persistence Model Designer";
		}

		/// <summary>
		/// Writes the document list and the active document into the hidden settings file next to
		/// the model.
		/// </summary>
		private void SaveSettings()
		{
			// File.Delete does not throw when the file is absent. Deleting first matters because
			// FileMode.Create on an existing hidden file throws UnauthorizedAccessException.
			String fname = System.IO.Path.ChangeExtension(IDE.Model.FileName, modelSettingsFile);

			// delete existing file
			System.IO.File.Delete(fname);

			// save settings
			using (System.IO.FileStream stream = new System.IO.FileStream(fname, System.IO.FileMode.Create))
			using (System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(stream, IDE.XmlWriterSettings))
			{
				writer.WriteStartElement("Settings");
				writer.WriteStartElement("Documents");

				// active
				if (IDE.DocumentManager.ActiveDocument != null)
					writer.WriteAttributeString("ActiveDocument", XmlConvert.ToString(IDE.DocumentManager.ActiveDocument.DocumentGuid));
				else
					writer.WriteAttributeString("ActiveDocument", XmlConvert.ToString(Guid.Empty));

				// nodes
				foreach (var doc in IDE.DocumentManager.Documents)
				{
					writer.WriteStartElement("Document");
					writer.WriteAttributeString("Guid", XmlConvert.ToString(doc.DocumentGuid));
					writer.WriteAttributeString("Type", doc.DocumentType);
					writer.WriteEndElement();
				}

				writer.WriteEndElement();
				writer.WriteEndElement();

				writer.Flush();
			}
			// Replaces all file attributes, marking the file hidden so it does not show beside the
			// model in normal folder views.
			System.IO.File.SetAttributes(fname, FileAttributes.Hidden | FileAttributes.Archive);
		}

		/// <summary>
		/// Runs on every Application.Idle. It enables the file items only while a model is loaded,
		/// and hides the Model menu entirely instead of disabling it.
		/// </summary>
		private void UpdateCommands()
		{
			Boolean available = IDE.Model != null;

			tsmiFileClose.Enabled = available;

			tsbFileSave.Enabled = available;
			tsmiFileSave.Enabled = available;
			tsmiFileSaveAs.Enabled = available;

			tsmiModel.Available = IDE.Model != null;
		}

		#endregion

		#region Methods - Protected

		/// <summary>
		/// Cursor!
		/// </summary>
		private Int32 beginWaitCounter;

		/// <summary>
		/// Cursor!
		/// </summary>
		internal void BeginWait()
		{
			beginWaitCounter++;
			if (beginWaitCounter == 1)
				UseWaitCursor = true;
			// Handles pending messages so the cursor change is painted before the long work that
			// follows on the UI thread.
			Application.DoEvents();
		}

		/// <summary>
		/// Cursor!
		/// </summary>
		internal void EndWait()
		{
			// A surplus EndWait at zero is ignored, so the counter never goes negative.
			if (beginWaitCounter > 0)
			{
				beginWaitCounter--;
				if (beginWaitCounter == 0)
					UseWaitCursor = false;
			}
		}
		/// <summary>
		/// Text that is empty or only whitespace shows "Ready". Refresh repaints at once because
		/// the caller usually blocks the UI thread next.
		/// </summary>
		internal void SetAction(String action)
		{
			if (action.Trim().Length > 0)
				tsslStatus.Text = action + " ";
			else
				tsslStatus.Text = "Ready";

			Refresh();
		}

		#endregion

		#region Events

		//file
		private void tsmiFileExit_Click(object sender, EventArgs e)
		{
			// Application.Exit raises FormClosing, where EnsureSaved can still cancel the exit.
			Application.Exit();
		}
		private void tsmiFileClose_Click(object sender, EventArgs e)
		{
			// The model is closed only when its changes are saved or the user chose to discard
			// them.
			if (EnsureSaved())
			{
				IDE.Close();
				UpdateCommands();
			}
		}
		private void tsmiFileNew_Click(object sender, EventArgs e)
		{ 
			var wizard = NewModelForm.Default;
			if (wizard.ShowDialog() == DialogResult.OK)
			{
				// The wizard's model is built before the save prompt; if the user cancels that
				// prompt, it is dropped and the current model stays.
				Model model = wizard.CreateModel();
				if (EnsureSaved())
					IDE.New(model);
			}
		}
		private void tsmiFileOpen_Click(object sender, EventArgs e)
		{
			if (!EnsureSaved())
				return;

			// choose model
			String fileName = Dialogs.OpenModelFileDialog();
			// An empty or whitespace name means the dialog was cancelled; a path that does not
			// exist is ignored.
			if (fileName.Trim() == String.Empty || !File.Exists(fileName))
				return;
			
			// Open the model
			OpenFile(fileName);
		}
		private void tsmiFileSave_Click(object sender, EventArgs e)
		{
			// Updates the items at once instead of waiting for the next idle pass.
			Save(false);
			UpdateCommands();
		}
		private void tsmiFileSaveAs_Click(object sender, EventArgs e)
		{
			Save(true);
			UpdateCommands();
		}

		/// <summary>
		/// Chooses which IEditCommands target gets Delete and Select All: a tabbed document through
		/// its Tag, and a tool pane through its first child control. The target is null when that
		/// control has no edit support, so the Update handler disables both commands.
		/// </summary>
		private void sandDockManager1_DockControlActivated(object sender, DockControlEventArgs e)
		{
			ActiveDockableWindow = e.DockControl as DockableWindow;

			if (e.DockControl == null)
				IDE.EditCommands = null;
			else if (e.DockControl is TabbedDocument)
				IDE.EditCommands = e.DockControl.Tag as IDEDocument;
			else
				IDE.EditCommands = e.DockControl.Controls[0] as IEditCommands;
		}
		
		/// <summary>
		/// Restores the window layout before opening any model. A command-line path wins over the
		/// first entry of the recent list, and a file that does not exist is silently skipped.
		/// </summary>
		private void formIDE_Load(object sender, EventArgs e)
		{
			// Load configuration
			RestoreEnvironmentSettings();
			
			// Subscribed here, after the environment is restored, so the status icons follow later
			// changes to the error list.
			IDE.ErrorList.Updated += ErrorListUpdatedHandlingMethod;

			// hiding splash
			SplashForm.Default.Close();

			// Open the model
			if (IDE.Args.Length > 0)
			{
				if (File.Exists(IDE.Args[0]))
					OpenFile(IDE.Args[0]);
			}
			else if (IDE.RecentModels.Count > 0)
			{
				String fileName = IDE.RecentModels.GetFileNames()[0];
				if (File.Exists(fileName))
					OpenFile(fileName);
			}
		}
		private void formIDE_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Closing stops when the user cancels or the save fails; the layout is saved only when
			// the window really closes.
			e.Cancel = !EnsureSaved();

			if (!e.Cancel)
				IDE.Save(this, sandDockManager1);
		}
		/// <summary>
		/// Only dockable panes get the Window context menu; other dock controls get none.
		/// </summary>
		private void sandDockManager1_ShowControlContextMenu(object sender, ShowControlContextMenuEventArgs e)
		{
			if (e.DockControl is DockableWindow)
				cmsWindow.Show(e.DockControl, e.Position);
		}

		//help
		private void tsmiHelpContents_Click(object sender, EventArgs e)
		{
			// Shared by the Contents and Index items, which InitializeComponent hides.
			Dialogs.ShowInformation("Help is not available in this preview.");
		}
		#endregion

		#endregion
		#region Edit Commands

		/// <summary>
		/// Undo and Redo are each bound to a menu item and a toolbar button, so both are enabled,
		/// disabled and executed together.
		/// </summary>
		private void RegisterEditCommands()
		{
			commands.Add("Edit.Delete", tsmiEditDelete);
			commands.Add("Edit.Find", tsmiEditFind);
			commands.Add("Edit.Redo", tsmiEditRedo, tsbEditRedo);
			commands.Add("Edit.SelectAll", tsmiEditSelectAll);
			commands.Add("Edit.Undo", tsmiEditUndo, tsbEditUndo);
			
			commands.Update += new CommandManagerEventHandler(EditCommandsUpdateHandlingMethod);
			commands.CommandExecuting += new CommandCancelEventHandler(EditCommandExecutingHandlingMethod);
		}

		/// <summary>
		/// Undo/redo based commands update themselves in real time because they depends on undo engine only and they have their 
		/// own text property that is not supported by command manager. Please note that when IEditCommand (edit) relevant updates
		/// other IEditCommand it must set their enables property itslef otherwise it will be overriden this method (that is called by 
		/// Update event so it must be called at least one or future refactoring must has same behaviour).
		/// </summary>
		private void EditCommandsUpdateHandlingMethod(Object sender, EventArgs arguments)
		{
			IEditCommands edit = IDE.EditCommands;

			Boolean available = edit != null;
			Boolean redo = IDE.Model != null && IDE.Model.UndoEngine.CanRedo;
			Boolean undo = IDE.Model != null && IDE.Model.UndoEngine.CanUndo;

			// The short-circuit on available keeps edit from being dereferenced when no pane
			// supports editing.
			commands["Edit.Delete"].Enabled = available && edit.CanDelete;

			// Find needs only a loaded model, not an edit target.
			commands["Edit.Find"].Enabled = IDE.Model != null;
			commands["Edit.Redo"].Enabled = redo;
			commands["Edit.SelectAll"].Enabled = available && edit.CanSelectAll;
			commands["Edit.Undo"].Enabled = undo;
		}

		/// <summary>
		/// Handler for executing edit commands because it must be executed at last stage, so Update parameter of command is transmited to IEditCommand.
		/// </summary>
		private void EditCommandExecutingHandlingMethod(CommandManager sender, CommandCancelEventArgs e)
		{
			if (!e.Command.Name.StartsWith("Edit."))
				return;

			IEditCommands edit = IDE.EditCommands;

			// Delete and Select All are passed straight to the current edit target chosen in
			// sandDockManager1_DockControlActivated.
			if (e.Command.Name == "Edit.Delete")
				edit.Delete();
			else if (e.Command.Name == "Edit.Find")
			{
				// After a confirmed search, executing View.FindResults reuses the View handler to
				// open the results pane and focus it.
				if (FindElementForm.Default.ShowDialog() == DialogResult.OK)
				{
					findResults1.Search(FindElementForm.Default.SearchWhat);
					commands["View.FindResults"].Execute();
				}
			}
			else if (e.Command.Name == "Edit.Redo")
			{
				// Every BeginWait here is matched by the EndWait in finally, so an exception
				// during redo still restores the cursor.
				BeginWait();
				try
				{
					IDE.Model.UndoEngine.Redo();

					// As after Undo, the selection or the model properties may have changed.
					IDE.PropertiesWindow.RefreshClientSelection();
				}
				finally
				{ EndWait(); }
			}
			else if (e.Command.Name == "Edit.SelectAll")
				edit.SelectAll();
			else if (e.Command.Name == "Edit.Undo")
			{
				BeginWait();
				try
				{
					IDE.Model.UndoEngine.Undo();

					// Undo/Redo may change selection so we need to refresh properties
					// in case the model properties became selected (that is why we cannot use RefreshProperties) or property displaing status has changed
					IDE.PropertiesWindow.RefreshClientSelection();
				}
				finally
				{ EndWait(); }
			}
		}

		#endregion

		#region Model Commands
		
		/// <summary>
		/// Each Model command is bound to one menu item; the shared executing handler dispatches on
		/// the name.
		/// </summary>
		private void RegisterModelCommands()
		{
			commands.Add("Model.AddAssembly", tsmiModelAddAssembly);
			commands.Add("Model.ReferencePaths", tsmiModelReferencePaths);
			commands.Add("Model.Refresh", tsmiModelRefresh);

			commands.CommandExecuting += new CommandCancelEventHandler(ModelCommandExecutingHandlingMethod);
		}

		/// <summary>
		/// An empty name from the dialog means cancelled. The model view is frozen while the
		/// assembly is added, and in finally it is sorted and unfrozen, so an exception still
		/// leaves it updated.
		/// </summary>
		private void DoAddAssemblyCommand()
		{ 
			String fileName = Dialogs.OpenComponentFileDialog(IDE.Model);
			if (!String.IsNullOrEmpty(fileName))
			{
				BeginWait();
				SetAction("Adding assembly...");
				IDE.ModelView.BeginUpdate();
				Application.DoEvents();
				
				try
				{ 
					// The namespace question is asked while the wait cursor and the "Adding
					// assembly..." status are already showing.
					Boolean includeNamespaces = Dialogs.RequestConfirmation("Do you want to add available namespaces?") == DialogResult.Yes;
					IDE.Model.AddNewAssembly(fileName, includeNamespaces);
				}
				finally
				{
					IDE.ModelView.Sort();
					IDE.ModelView.EndUpdate();
					SetAction("");
					EndWait();
				}
			}
		}

		private void DoReferencePathsCommand()
		{
			// The dialog is given the current model before it is shown as a modal window.
			var dialog = ReferencePathsEditorForm.Default;
			dialog.Model = IDE.Model;
			dialog.ShowDialog();
		}

		private void ModelCommandExecutingHandlingMethod(CommandManager sender, CommandCancelEventArgs e)
		{
			// Every Model command needs a loaded model; without one it is ignored.
			if (IDE.Model == null)
				return;

			if (!e.Command.Name.StartsWith("Model."))
				return;

			if (e.Command.Name == "Model.AddAssembly")
				DoAddAssemblyCommand();
			else if (e.Command.Name == "Model.ReferencePaths")
				DoReferencePathsCommand();
			else if (e.Command.Name == "Model.Refresh")
			{
				SetAction("Refreshing assemblies...");
				BeginWait();
				try 
				{ IDE.Model.Refresh(); }
				finally
				{
					SetAction("");
					EndWait();
				}
			}
		}

		#endregion
		#region Window Commands

		/// <summary>
		/// Floating, Dockable, Auto Hide and Hide are each bound to both a main-menu item and a
		/// context-menu item, so both menus share one state and one handler.
		/// </summary>
		private void RegisterWindowCommands()
		{
			commands.Add("Window.AutoHide", tsmiWindowAutoHide, tsmiWindowAutoHide2);
			commands.Add("Window.AutoHideAll", tsmiWindowAutoHideAll);
			commands.Add("Window.CloseAllDocuments", tsmiWindowCloseAllDocuments);
			commands.Add("Window.Dockable", tsmiWindowDockable, tsmiWindowDockable2);
			commands.Add("Window.Floating", tsmiWindowFloating, tsmiWindowFloating2);
			commands.Add("Window.Hide", tsmiWindowHide, tsmiWindowHide2);
			commands.Add("Window.ResetWindowLayout", tsmiWindowResetWindowLayout);

			commands.CommandExecuting += new CommandCancelEventHandler(WindowCommandExecutingHandlingMethod);
			commands.Update += new CommandManagerEventHandler(WindowCommandsUpdateHandlingMethod);
		}

		private void WindowCommandExecutingHandlingMethod(CommandManager sender, CommandCancelEventArgs e)
		{
			if (!e.Command.Name.StartsWith("Window."))
				return;

			if (e.Command.Name == "Window.AutoHide")
				ActiveDockableWindow.Collapsed = true;
			else if (e.Command.Name == "Window.AutoHideAll")
				DoWindowAutoHideAllCommand();
			else if (e.Command.Name == "Window.CloseAllDocuments")
				IDE.DocumentManager.CloseAll();
			else if (e.Command.Name == "Window.Dockable")
				DoWindowDockableCommand();
			else if (e.Command.Name == "Window.Floating")
				DoWindowFloatingCommand();
			else if (e.Command.Name == "Window.Hide")
				activeDockableWindow.Close();
			else if (e.Command.Name == "Window.ResetWindowLayout")
				ResetWindowLayout();
		}

		/// <summary>
		/// Collapses every dockable pane; other dock controls are left alone.
		/// </summary>
		private void DoWindowAutoHideAllCommand()
		{ 
			foreach (var dockControl in sandDockManager1.GetDockControls())
			{
				var dockableWindow = dockControl as DockableWindow;
				if (dockableWindow != null)
					dockableWindow.Collapsed = true;
			}
		}

		/// <summary>
		/// Allows docking on all four sides again; the pane itself is not moved.
		/// </summary>
		private void DoWindowDockableCommand()
		{
			activeDockableWindow.DockingRules.AllowDockBottom = true;
			activeDockableWindow.DockingRules.AllowDockLeft = true;
			activeDockableWindow.DockingRules.AllowDockRight = true;
			activeDockableWindow.DockingRules.AllowDockTop = true;
		}

		/// <summary>
		/// With docking forbidden on every side, the pane opens floating, and IsDockableWindow then
		/// reports it as not dockable.
		/// </summary>
		private void DoWindowFloatingCommand()
		{
			// making it floating     
			ActiveDockableWindow.DockingRules.AllowDockBottom = false;
			ActiveDockableWindow.DockingRules.AllowDockLeft = false;
			ActiveDockableWindow.DockingRules.AllowDockRight = false;
			ActiveDockableWindow.DockingRules.AllowDockTop = false;

			ActiveDockableWindow.OpenFloating();
		}

		/// <summary>
		/// True when docking is allowed on at least one side; this is what separates the Dockable
		/// and Floating check marks.
		/// </summary>
		private Boolean IsDockableWindow(DockableWindow window)
		{
			return window.DockingRules.AllowDockBottom || window.DockingRules.AllowDockLeft || window.DockingRules.AllowDockTop || window.DockingRules.AllowDockRight;
		}

		/// <summary>
		/// Commands for the active pane work only while it is docked or floating. Example: a pane
		/// made floating by the Floating command has Floating checked, Dockable unchecked and Auto
		/// Hide disabled.
		/// </summary>
		private void WindowCommandsUpdateHandlingMethod(CommandManager sender, EventArgs arguments)
		{
			Boolean avail = ActiveDockableWindow != null && (ActiveDockableWindow.DockSituation == DockSituation.Docked || activeDockableWindow.DockSituation == DockSituation.Floating);

			commands["Window.CloseAllDocuments"].Enabled = IDE.DocumentManager.ActiveDocument != null;

			// Window commands
			commands["Window.AutoHide"].Enabled = avail && ActiveDockableWindow.DockSituation != DockSituation.Floating;
			commands["Window.Dockable"].Enabled = avail && !ActiveDockableWindow.Collapsed;
			commands["Window.Floating"].Enabled = avail && !ActiveDockableWindow.Collapsed;
			commands["Window.Hide"].Enabled = avail;

			commands["Window.AutoHide"].Checked = avail && ActiveDockableWindow.Collapsed;
			commands["Window.Dockable"].Checked = avail && IsDockableWindow(ActiveDockableWindow) && !ActiveDockableWindow.Collapsed;
			commands["Window.Floating"].Checked = avail && ActiveDockableWindow.DockSituation == DockSituation.Floating && !IsDockableWindow(ActiveDockableWindow);

			Boolean autoHideAllAvailable = false;

			foreach (var dockControl in sandDockManager1.GetDockControls())
			{
				var dockableWindow = dockControl as DockableWindow;
				if (dockableWindow != null
					&& dockableWindow.DockSituation == DockSituation.Docked
					&& !dockableWindow.Collapsed)
				{
					autoHideAllAvailable = true;
					break;
				}
			}
			// Auto Hide All is hidden, not just disabled, unless at least one pane is docked and
			// expanded.
			commands["Window.AutoHideAll"].Available = autoHideAllAvailable;
		}
		#endregion

		/// <summary>
		/// Backing field for ActiveDockableWindow; Window.Hide and the Dockable command use it
		/// directly.
		/// </summary>
		private TD.SandDock.DockableWindow activeDockableWindow;

		#region Designer

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(Boolean disposing)
		{
			// The components container is disposed only on an explicit Dispose, not when the
			// finalizer runs.
			if (disposing && components != null)
				components.Dispose();

			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the form: a bottom dock container with Error List and Find Results as tabs, Find
		/// Results selected; a left dock container holding Properties; and the menus, toolbar,
		/// status bar and window context menu. Only the File and Help items and the form and dock
		/// events are wired here; the other items get their actions from the command registrations.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			TD.SandDock.DockContainer dockContainer3;
			TD.SandDock.DockContainer dockContainer1;
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(formIDE));
			this.dwErrorList = new TD.SandDock.DockableWindow();
			this.errorList1 = new ModelDesigner.Tools.ErrorList();
			this.dwFindResults = new TD.SandDock.DockableWindow();
			this.findResults1 = new ModelDesigner.Tools.Find();
			this.sandDockManager1 = new TD.SandDock.SandDockManager();
			this.dwPropertiesWindow = new TD.SandDock.DockableWindow();
			this.propertiesWindow1 = new ModelDesigner.Tools.PropertiesWindow();
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.tsmiFile = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiFileNew = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiFileOpen = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiFileClose = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiFileSave = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiFileSaveAs = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiFileRecentModels = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiFileExit = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiEdit = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiEditUndo = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiEditRedo = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiEditDelete = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiEditSelectAll = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiEditFind = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiView = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiViewPropertiesWindow = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiViewErrorList = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiViewFindResults = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiModel = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiModelAddAssembly = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiModelRefresh = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiModelReferencePaths = new System.Windows.Forms.ToolStripMenuItem();
			this.windowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiWindowFloating = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiWindowDockable = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiWindowAutoHide = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiWindowHide = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator18 = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiWindowAutoHideAll = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiWindowCloseAllDocuments = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiWindowResetWindowLayout = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiHelp = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiHelpContents = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiHelpIndex = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiHelpAbout = new System.Windows.Forms.ToolStripMenuItem();
			this.tsMain = new System.Windows.Forms.ToolStrip();
			this.tsbFileNew = new System.Windows.Forms.ToolStripButton();
			this.tsbFileOpen = new System.Windows.Forms.ToolStripButton();
			this.tsbFileSave = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
			this.tsbEditUndo = new System.Windows.Forms.ToolStripButton();
			this.tsbEditRedo = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
			this.tsbViewPropertiesWindow = new System.Windows.Forms.ToolStripButton();
			this.tsbViewErrorList = new System.Windows.Forms.ToolStripButton();
			this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
			this.statusStrip1 = new System.Windows.Forms.StatusStrip();
			this.tsslStatus = new System.Windows.Forms.ToolStripStatusLabel();
			this.tspbProgress = new System.Windows.Forms.ToolStripProgressBar();
			this.tsslErrors = new System.Windows.Forms.ToolStripStatusLabel();
			this.tsslWarnings = new System.Windows.Forms.ToolStripStatusLabel();
			this.tsslMessages = new System.Windows.Forms.ToolStripStatusLabel();
			this.cmsWindow = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.tsmiWindowFloating2 = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiWindowDockable2 = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiWindowAutoHide2 = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiWindowHide2 = new System.Windows.Forms.ToolStripMenuItem();
			dockContainer3 = new TD.SandDock.DockContainer();
			dockContainer1 = new TD.SandDock.DockContainer();
			dockContainer3.SuspendLayout();
			this.dwErrorList.SuspendLayout();
			this.dwFindResults.SuspendLayout();
			dockContainer1.SuspendLayout();
			this.dwPropertiesWindow.SuspendLayout();
			this.menuStrip1.SuspendLayout();
			this.tsMain.SuspendLayout();
			this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
			this.toolStripContainer1.SuspendLayout();
			this.statusStrip1.SuspendLayout();
			this.cmsWindow.SuspendLayout();
			this.SuspendLayout();
			// 
			// dockContainer3
			// 
			dockContainer3.ContentSize = 144;
			dockContainer3.Controls.Add(this.dwErrorList);
			dockContainer3.Controls.Add(this.dwFindResults);
			dockContainer3.Dock = System.Windows.Forms.DockStyle.Bottom;
			dockContainer3.LayoutSystem = new TD.SandDock.SplitLayoutSystem(new System.Drawing.SizeF(746F, 144F), System.Windows.Forms.Orientation.Vertical, new TD.SandDock.LayoutSystemBase[] {
            new TD.SandDock.ControlLayoutSystem(new System.Drawing.SizeF(746F, 144F), new TD.SandDock.DockControl[] {
                        this.dwErrorList,
                        this.dwFindResults}, this.dwFindResults)});
			dockContainer3.Location = new System.Drawing.Point(0, 356);
			dockContainer3.Manager = this.sandDockManager1;
			dockContainer3.Name = "dockContainer3";
			dockContainer3.Size = new System.Drawing.Size(746, 148);
			dockContainer3.TabIndex = 5;
			// 
			// dwErrorList
			// 
			this.dwErrorList.BorderStyle = TD.SandDock.Rendering.BorderStyle.StrongCorners;
			this.dwErrorList.Controls.Add(this.errorList1);
			this.dwErrorList.Guid = new System.Guid("c3d65bec-822a-417c-974c-2ca75ee8f275");
			this.dwErrorList.Location = new System.Drawing.Point(0, 0);
			this.dwErrorList.Name = "dwErrorList";
			this.dwErrorList.Size = new System.Drawing.Size(746, 102);
			this.dwErrorList.TabImage = global::ModelDesigner.Properties.Resources.ErrorList;
			this.dwErrorList.TabIndex = 1;
			this.dwErrorList.Text = "Error List";
			// 
			// errorList1
			// 
			this.errorList1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.errorList1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.errorList1.Location = new System.Drawing.Point(1, 1);
			this.errorList1.Name = "errorList1";
			this.errorList1.Size = new System.Drawing.Size(744, 100);
			this.errorList1.TabIndex = 0;
			// 
			// dwFindResults
			// 
			this.dwFindResults.Controls.Add(this.findResults1);
			this.dwFindResults.Guid = new System.Guid("27b17d9d-f2b8-4dbb-a55a-3a704467e61d");
			this.dwFindResults.Location = new System.Drawing.Point(0, 22);
			this.dwFindResults.Name = "dwFindResults";
			this.dwFindResults.Size = new System.Drawing.Size(746, 102);
			this.dwFindResults.TabImage = global::ModelDesigner.Properties.Resources.FindElementResults;
			this.dwFindResults.TabIndex = 0;
			this.dwFindResults.Text = "Find Results";
			// 
			// findResults1
			// 
			this.findResults1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.findResults1.Location = new System.Drawing.Point(0, 0);
			this.findResults1.Name = "findResults1";
			this.findResults1.Size = new System.Drawing.Size(746, 102);
			this.findResults1.TabIndex = 0;
			// 
			// sandDockManager1
			// 
			this.sandDockManager1.DockSystemContainer = this;
			this.sandDockManager1.OwnerForm = this;
			this.sandDockManager1.ShowControlContextMenu += new TD.SandDock.ShowControlContextMenuEventHandler(this.sandDockManager1_ShowControlContextMenu);
			this.sandDockManager1.DockControlActivated += new TD.SandDock.DockControlEventHandler(this.sandDockManager1_DockControlActivated);
			// 
			// dockContainer1
			// 
			dockContainer1.ContentSize = 250;
			dockContainer1.Controls.Add(this.dwPropertiesWindow);
			dockContainer1.Dock = System.Windows.Forms.DockStyle.Left;
			dockContainer1.LayoutSystem = new TD.SandDock.SplitLayoutSystem(new System.Drawing.SizeF(250F, 302F), System.Windows.Forms.Orientation.Horizontal, new TD.SandDock.LayoutSystemBase[] {
            new TD.SandDock.ControlLayoutSystem(new System.Drawing.SizeF(250F, 302F), new TD.SandDock.DockControl[] {
                        this.dwPropertiesWindow}, this.dwPropertiesWindow)});
			dockContainer1.Location = new System.Drawing.Point(0, 53);
			dockContainer1.Manager = this.sandDockManager1;
			dockContainer1.Name = "dockContainer1";
			dockContainer1.Size = new System.Drawing.Size(254, 303);
			dockContainer1.TabIndex = 3;
			// 
			// dwPropertiesWindow
			// 
			this.dwPropertiesWindow.BorderStyle = TD.SandDock.Rendering.BorderStyle.StrongCorners;
			this.dwPropertiesWindow.Controls.Add(this.propertiesWindow1);
			this.dwPropertiesWindow.Guid = new System.Guid("e3c6b9fe-3fe1-4aad-b753-6bc559a44dd9");
			this.dwPropertiesWindow.Location = new System.Drawing.Point(0, 18);
			this.dwPropertiesWindow.Name = "dwPropertiesWindow";
			this.dwPropertiesWindow.Size = new System.Drawing.Size(250, 261);
			this.dwPropertiesWindow.TabImage = global::ModelDesigner.Properties.Resources.PropertiesWindow;
			this.dwPropertiesWindow.TabIndex = 0;
			this.dwPropertiesWindow.Text = "Properties";
			// 
			// propertiesWindow1
			// 
			this.propertiesWindow1.Client = null;
			this.propertiesWindow1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.propertiesWindow1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.propertiesWindow1.Location = new System.Drawing.Point(1, 1);
			this.propertiesWindow1.MinimumSize = new System.Drawing.Size(58, 0);
			this.propertiesWindow1.Name = "propertiesWindow1";
			this.propertiesWindow1.ShowDescription = false;
			this.propertiesWindow1.Size = new System.Drawing.Size(248, 259);
			this.propertiesWindow1.TabIndex = 0;
			// 
			// menuStrip1
			// 
			this.menuStrip1.Dock = System.Windows.Forms.DockStyle.None;
			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiFile,
            this.tsmiEdit,
            this.tsmiView,
            this.tsmiModel,
            this.windowToolStripMenuItem,
            this.tsmiHelp});
			this.menuStrip1.Location = new System.Drawing.Point(0, 0);
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.Size = new System.Drawing.Size(746, 24);
			this.menuStrip1.TabIndex = 0;
			this.menuStrip1.Text = "menuStrip1";
			// 
			// tsmiFile
			// 
			this.tsmiFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiFileNew,
            this.tsmiFileOpen,
            this.toolStripSeparator1,
            this.tsmiFileClose,
            this.toolStripSeparator4,
            this.tsmiFileSave,
            this.tsmiFileSaveAs,
            this.toolStripSeparator2,
            this.tsmiFileRecentModels,
            this.toolStripSeparator3,
            this.tsmiFileExit});
			this.tsmiFile.Name = "tsmiFile";
			this.tsmiFile.Size = new System.Drawing.Size(37, 20);
			this.tsmiFile.Text = "&File";
			// 
			// tsmiFileNew
			// 
			this.tsmiFileNew.Image = global::ModelDesigner.Properties.Resources.New;
			this.tsmiFileNew.Name = "tsmiFileNew";
			this.tsmiFileNew.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N)));
			this.tsmiFileNew.Size = new System.Drawing.Size(214, 22);
			this.tsmiFileNew.Text = "&New...";
			this.tsmiFileNew.Click += new System.EventHandler(this.tsmiFileNew_Click);
			// 
			// tsmiFileOpen
			// 
			this.tsmiFileOpen.Image = global::ModelDesigner.Properties.Resources.Open;
			this.tsmiFileOpen.Name = "tsmiFileOpen";
			this.tsmiFileOpen.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
			this.tsmiFileOpen.Size = new System.Drawing.Size(214, 22);
			this.tsmiFileOpen.Text = "&Open...";
			this.tsmiFileOpen.Click += new System.EventHandler(this.tsmiFileOpen_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(211, 6);
			// 
			// tsmiFileClose
			// 
			this.tsmiFileClose.Name = "tsmiFileClose";
			this.tsmiFileClose.Size = new System.Drawing.Size(214, 22);
			this.tsmiFileClose.Text = "&Close";
			this.tsmiFileClose.Click += new System.EventHandler(this.tsmiFileClose_Click);
			// 
			// toolStripSeparator4
			// 
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			this.toolStripSeparator4.Size = new System.Drawing.Size(211, 6);
			// 
			// tsmiFileSave
			// 
			this.tsmiFileSave.Image = global::ModelDesigner.Properties.Resources.Save;
			this.tsmiFileSave.Name = "tsmiFileSave";
			this.tsmiFileSave.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
			this.tsmiFileSave.Size = new System.Drawing.Size(214, 22);
			this.tsmiFileSave.Text = "&Save";
			this.tsmiFileSave.Click += new System.EventHandler(this.tsmiFileSave_Click);
			// 
			// tsmiFileSaveAs
			// 
			this.tsmiFileSaveAs.Image = global::ModelDesigner.Properties.Resources.SaveAs;
			this.tsmiFileSaveAs.Name = "tsmiFileSaveAs";
			this.tsmiFileSaveAs.Size = new System.Drawing.Size(214, 22);
			this.tsmiFileSaveAs.Text = "Save &As...";
			this.tsmiFileSaveAs.Click += new System.EventHandler(this.tsmiFileSaveAs_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(211, 6);
			// 
			// tsmiFileRecentModels
			// 
			this.tsmiFileRecentModels.Name = "tsmiFileRecentModels";
			this.tsmiFileRecentModels.Size = new System.Drawing.Size(214, 22);
			this.tsmiFileRecentModels.Text = "&Recent Persistence Models";
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			this.toolStripSeparator3.Size = new System.Drawing.Size(211, 6);
			// 
			// tsmiFileExit
			// 
			this.tsmiFileExit.Name = "tsmiFileExit";
			this.tsmiFileExit.Size = new System.Drawing.Size(214, 22);
			this.tsmiFileExit.Text = "E&xit";
			this.tsmiFileExit.Click += new System.EventHandler(this.tsmiFileExit_Click);
			// 
			// tsmiEdit
			// 
			this.tsmiEdit.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiEditUndo,
            this.tsmiEditRedo,
            this.toolStripSeparator10,
            this.tsmiEditDelete,
            this.toolStripSeparator11,
            this.tsmiEditSelectAll,
            this.toolStripSeparator13,
            this.tsmiEditFind});
			this.tsmiEdit.Name = "tsmiEdit";
			this.tsmiEdit.Size = new System.Drawing.Size(39, 20);
			this.tsmiEdit.Text = "Edit";
			// 
			// tsmiEditUndo
			// 
			this.tsmiEditUndo.Image = global::ModelDesigner.Properties.Resources.Undo;
			this.tsmiEditUndo.Name = "tsmiEditUndo";
			this.tsmiEditUndo.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Z)));
			this.tsmiEditUndo.Size = new System.Drawing.Size(164, 22);
			this.tsmiEditUndo.Text = "&Undo";
			// 
			// tsmiEditRedo
			// 
			this.tsmiEditRedo.Image = global::ModelDesigner.Properties.Resources.Redo;
			this.tsmiEditRedo.Name = "tsmiEditRedo";
			this.tsmiEditRedo.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Y)));
			this.tsmiEditRedo.Size = new System.Drawing.Size(164, 22);
			this.tsmiEditRedo.Text = "&Redo";
			// 
			// toolStripSeparator10
			// 
			this.toolStripSeparator10.Name = "toolStripSeparator10";
			this.toolStripSeparator10.Size = new System.Drawing.Size(161, 6);
			// 
			// tsmiEditDelete
			// 
			this.tsmiEditDelete.Image = global::ModelDesigner.Properties.Resources.Delete;
			this.tsmiEditDelete.Name = "tsmiEditDelete";
			this.tsmiEditDelete.ShortcutKeys = System.Windows.Forms.Keys.Delete;
			this.tsmiEditDelete.Size = new System.Drawing.Size(164, 22);
			this.tsmiEditDelete.Text = "Delete";
			// 
			// toolStripSeparator11
			// 
			this.toolStripSeparator11.Name = "toolStripSeparator11";
			this.toolStripSeparator11.Size = new System.Drawing.Size(161, 6);
			// 
			// tsmiEditSelectAll
			// 
			this.tsmiEditSelectAll.Name = "tsmiEditSelectAll";
			this.tsmiEditSelectAll.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.A)));
			this.tsmiEditSelectAll.Size = new System.Drawing.Size(164, 22);
			this.tsmiEditSelectAll.Text = "Select All";
			// 
			// toolStripSeparator13
			// 
			this.toolStripSeparator13.Name = "toolStripSeparator13";
			this.toolStripSeparator13.Size = new System.Drawing.Size(161, 6);
			// 
			// tsmiEditFind
			// 
			this.tsmiEditFind.Image = global::ModelDesigner.Properties.Resources.FindElement;
			this.tsmiEditFind.Name = "tsmiEditFind";
			this.tsmiEditFind.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F)));
			this.tsmiEditFind.Size = new System.Drawing.Size(164, 22);
			this.tsmiEditFind.Text = "Find...";
			// 
			// tsmiView
			// 
			this.tsmiView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiViewPropertiesWindow,
            this.toolStripSeparator8,
            this.tsmiViewErrorList,
            this.tsmiViewFindResults});
			this.tsmiView.Name = "tsmiView";
			this.tsmiView.Size = new System.Drawing.Size(44, 20);
			this.tsmiView.Text = "View";
			// 
			// tsmiViewPropertiesWindow
			// 
			this.tsmiViewPropertiesWindow.Image = global::ModelDesigner.Properties.Resources.PropertiesWindow;
			this.tsmiViewPropertiesWindow.Name = "tsmiViewPropertiesWindow";
			this.tsmiViewPropertiesWindow.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Alt) 
            | System.Windows.Forms.Keys.P)));
			this.tsmiViewPropertiesWindow.Size = new System.Drawing.Size(238, 22);
			this.tsmiViewPropertiesWindow.Text = "Properties Window";
			// 
			// toolStripSeparator8
			// 
			this.toolStripSeparator8.Name = "toolStripSeparator8";
			this.toolStripSeparator8.Size = new System.Drawing.Size(235, 6);
			// 
			// tsmiViewErrorList
			// 
			this.tsmiViewErrorList.Image = global::ModelDesigner.Properties.Resources.ErrorList;
			this.tsmiViewErrorList.Name = "tsmiViewErrorList";
			this.tsmiViewErrorList.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Alt) 
            | System.Windows.Forms.Keys.E)));
			this.tsmiViewErrorList.Size = new System.Drawing.Size(238, 22);
			this.tsmiViewErrorList.Text = "Error List";
			// 
			// tsmiViewFindResults
			// 
			this.tsmiViewFindResults.Image = global::ModelDesigner.Properties.Resources.FindElementResults;
			this.tsmiViewFindResults.Name = "tsmiViewFindResults";
			this.tsmiViewFindResults.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Alt) 
            | System.Windows.Forms.Keys.F)));
			this.tsmiViewFindResults.Size = new System.Drawing.Size(238, 22);
			this.tsmiViewFindResults.Text = "Find Results";
			// 
			// tsmiModel
			// 
			this.tsmiModel.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiModelAddAssembly,
            this.tsmiModelRefresh,
            this.toolStripSeparator7,
            this.tsmiModelReferencePaths});
			this.tsmiModel.Name = "tsmiModel";
			this.tsmiModel.Size = new System.Drawing.Size(53, 20);
			this.tsmiModel.Text = "&Model";
			// 
			// tsmiModelAddAssembly
			// 
			this.tsmiModelAddAssembly.Image = global::ModelDesigner.Properties.Resources.AddAssembly;
			this.tsmiModelAddAssembly.Name = "tsmiModelAddAssembly";
			this.tsmiModelAddAssembly.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control) 
            | System.Windows.Forms.Keys.A)));
			this.tsmiModelAddAssembly.Size = new System.Drawing.Size(240, 22);
			this.tsmiModelAddAssembly.Text = "Add Assembly...";
			// 
			// tsmiModelRefresh
			// 
			this.tsmiModelRefresh.Image = global::ModelDesigner.Properties.Resources.Refresh;
			this.tsmiModelRefresh.Name = "tsmiModelRefresh";
			this.tsmiModelRefresh.ShortcutKeys = System.Windows.Forms.Keys.F5;
			this.tsmiModelRefresh.Size = new System.Drawing.Size(240, 22);
			this.tsmiModelRefresh.Text = "&Refresh";
			// 
			// toolStripSeparator7
			// 
			this.toolStripSeparator7.Name = "toolStripSeparator7";
			this.toolStripSeparator7.Size = new System.Drawing.Size(237, 6);
			// 
			// tsmiModelReferencePaths
			// 
			this.tsmiModelReferencePaths.Image = global::ModelDesigner.Properties.Resources.ReferencePaths;
			this.tsmiModelReferencePaths.Name = "tsmiModelReferencePaths";
			this.tsmiModelReferencePaths.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control) 
            | System.Windows.Forms.Keys.R)));
			this.tsmiModelReferencePaths.Size = new System.Drawing.Size(240, 22);
			this.tsmiModelReferencePaths.Text = "Reference Paths...";
			// 
			// windowToolStripMenuItem
			// 
			this.windowToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiWindowFloating,
            this.tsmiWindowDockable,
            this.tsmiWindowAutoHide,
            this.tsmiWindowHide,
            this.toolStripSeparator18,
            this.tsmiWindowAutoHideAll,
            this.tsmiWindowCloseAllDocuments,
            this.tsmiWindowResetWindowLayout});
			this.windowToolStripMenuItem.Name = "windowToolStripMenuItem";
			this.windowToolStripMenuItem.Size = new System.Drawing.Size(63, 20);
			this.windowToolStripMenuItem.Text = "Window";
			// 
			// tsmiWindowFloating
			// 
			this.tsmiWindowFloating.Name = "tsmiWindowFloating";
			this.tsmiWindowFloating.Size = new System.Drawing.Size(188, 22);
			this.tsmiWindowFloating.Text = "&Floating";
			// 
			// tsmiWindowDockable
			// 
			this.tsmiWindowDockable.Name = "tsmiWindowDockable";
			this.tsmiWindowDockable.Size = new System.Drawing.Size(188, 22);
			this.tsmiWindowDockable.Text = "Doc&kable";
			// 
			// tsmiWindowAutoHide
			// 
			this.tsmiWindowAutoHide.Name = "tsmiWindowAutoHide";
			this.tsmiWindowAutoHide.Size = new System.Drawing.Size(188, 22);
			this.tsmiWindowAutoHide.Text = "&Auto Hide";
			// 
			// tsmiWindowHide
			// 
			this.tsmiWindowHide.Name = "tsmiWindowHide";
			this.tsmiWindowHide.Size = new System.Drawing.Size(188, 22);
			this.tsmiWindowHide.Text = "&Hide";
			// 
			// toolStripSeparator18
			// 
			this.toolStripSeparator18.Name = "toolStripSeparator18";
			this.toolStripSeparator18.Size = new System.Drawing.Size(185, 6);
			// 
			// tsmiWindowAutoHideAll
			// 
			this.tsmiWindowAutoHideAll.Name = "tsmiWindowAutoHideAll";
			this.tsmiWindowAutoHideAll.Size = new System.Drawing.Size(188, 22);
			this.tsmiWindowAutoHideAll.Text = "A&uto Hide All";
			// 
			// tsmiWindowCloseAllDocuments
			// 
			this.tsmiWindowCloseAllDocuments.Image = global::ModelDesigner.Properties.Resources.CloseAllDocuments;
			this.tsmiWindowCloseAllDocuments.Name = "tsmiWindowCloseAllDocuments";
			this.tsmiWindowCloseAllDocuments.Size = new System.Drawing.Size(188, 22);
			this.tsmiWindowCloseAllDocuments.Text = "C&lose All Documents";
			// 
			// tsmiWindowResetWindowLayout
			// 
			this.tsmiWindowResetWindowLayout.Name = "tsmiWindowResetWindowLayout";
			this.tsmiWindowResetWindowLayout.Size = new System.Drawing.Size(188, 22);
			this.tsmiWindowResetWindowLayout.Text = "&Reset Window Layout";
			// 
			// tsmiHelp
			// 
			this.tsmiHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiHelpContents,
            this.tsmiHelpIndex,
            this.toolStripSeparator6,
            this.tsmiHelpAbout});
			this.tsmiHelp.Name = "tsmiHelp";
			this.tsmiHelp.Size = new System.Drawing.Size(44, 20);
			this.tsmiHelp.Text = "&Help";
			// 
			// tsmiHelpContents
			// 
			this.tsmiHelpContents.Image = global::ModelDesigner.Properties.Resources.Help;
			this.tsmiHelpContents.Name = "tsmiHelpContents";
			this.tsmiHelpContents.ShortcutKeys = System.Windows.Forms.Keys.F1;
			this.tsmiHelpContents.Size = new System.Drawing.Size(255, 22);
			this.tsmiHelpContents.Text = "&Contents";
			this.tsmiHelpContents.Visible = false;
			this.tsmiHelpContents.Click += new System.EventHandler(this.tsmiHelpContents_Click);
			// 
			// tsmiHelpIndex
			// 
			this.tsmiHelpIndex.Image = global::ModelDesigner.Properties.Resources.HelpIndex;
			this.tsmiHelpIndex.Name = "tsmiHelpIndex";
			this.tsmiHelpIndex.Size = new System.Drawing.Size(255, 22);
			this.tsmiHelpIndex.Text = "&Index";
			this.tsmiHelpIndex.Visible = false;
			this.tsmiHelpIndex.Click += new System.EventHandler(this.tsmiHelpContents_Click);
			// 
			// toolStripSeparator6
			// 
			this.toolStripSeparator6.Name = "toolStripSeparator6";
			this.toolStripSeparator6.Size = new System.Drawing.Size(252, 6);
			this.toolStripSeparator6.Visible = false;
			// 
			// tsmiHelpAbout
			// 
			this.tsmiHelpAbout.Name = "tsmiHelpAbout";
			this.tsmiHelpAbout.Size = new System.Drawing.Size(255, 22);
			this.tsmiHelpAbout.Text = "&About Persistence Model Designer";
			// 
			// tsMain
			// 
			this.tsMain.Dock = System.Windows.Forms.DockStyle.None;
			this.tsMain.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.tsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbFileNew,
            this.tsbFileOpen,
            this.tsbFileSave,
            this.toolStripSeparator9,
            this.tsbEditUndo,
            this.tsbEditRedo,
            this.toolStripSeparator12,
            this.tsbViewPropertiesWindow,
            this.tsbViewErrorList});
			this.tsMain.Location = new System.Drawing.Point(3, 24);
			this.tsMain.Name = "tsMain";
			this.tsMain.Padding = new System.Windows.Forms.Padding(0, 2, 1, 2);
			this.tsMain.Size = new System.Drawing.Size(176, 27);
			this.tsMain.TabIndex = 2;
			this.tsMain.Text = "toolStrip1";
			// 
			// tsbFileNew
			// 
			this.tsbFileNew.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbFileNew.Image = global::ModelDesigner.Properties.Resources.New;
			this.tsbFileNew.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbFileNew.Name = "tsbFileNew";
			this.tsbFileNew.Size = new System.Drawing.Size(23, 20);
			this.tsbFileNew.Text = "New";
			this.tsbFileNew.ToolTipText = "New (Ctrl+N)";
			this.tsbFileNew.Click += new System.EventHandler(this.tsmiFileNew_Click);
			// 
			// tsbFileOpen
			// 
			this.tsbFileOpen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbFileOpen.Image = global::ModelDesigner.Properties.Resources.Open;
			this.tsbFileOpen.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbFileOpen.Name = "tsbFileOpen";
			this.tsbFileOpen.Size = new System.Drawing.Size(23, 20);
			this.tsbFileOpen.Text = "Open";
			this.tsbFileOpen.ToolTipText = "Open (Ctrl+O)";
			this.tsbFileOpen.Click += new System.EventHandler(this.tsmiFileOpen_Click);
			// 
			// tsbFileSave
			// 
			this.tsbFileSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbFileSave.Image = global::ModelDesigner.Properties.Resources.Save;
			this.tsbFileSave.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbFileSave.Name = "tsbFileSave";
			this.tsbFileSave.Size = new System.Drawing.Size(23, 20);
			this.tsbFileSave.Text = "Save";
			this.tsbFileSave.ToolTipText = "Save (Ctrl+S)";
			this.tsbFileSave.Click += new System.EventHandler(this.tsmiFileSave_Click);
			// 
			// toolStripSeparator9
			// 
			this.toolStripSeparator9.Name = "toolStripSeparator9";
			this.toolStripSeparator9.Size = new System.Drawing.Size(6, 23);
			// 
			// tsbEditUndo
			// 
			this.tsbEditUndo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbEditUndo.Image = global::ModelDesigner.Properties.Resources.Undo;
			this.tsbEditUndo.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbEditUndo.Name = "tsbEditUndo";
			this.tsbEditUndo.Size = new System.Drawing.Size(23, 20);
			this.tsbEditUndo.Text = "Undo";
			// 
			// tsbEditRedo
			// 
			this.tsbEditRedo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbEditRedo.Image = global::ModelDesigner.Properties.Resources.Redo;
			this.tsbEditRedo.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbEditRedo.Name = "tsbEditRedo";
			this.tsbEditRedo.Size = new System.Drawing.Size(23, 20);
			this.tsbEditRedo.Text = "Redo";
			this.tsbEditRedo.ToolTipText = "Redo (Ctrl+Y)";
			// 
			// toolStripSeparator12
			// 
			this.toolStripSeparator12.Name = "toolStripSeparator12";
			this.toolStripSeparator12.Size = new System.Drawing.Size(6, 23);
			// 
			// tsbViewPropertiesWindow
			// 
			this.tsbViewPropertiesWindow.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbViewPropertiesWindow.Image = global::ModelDesigner.Properties.Resources.PropertiesWindow;
			this.tsbViewPropertiesWindow.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbViewPropertiesWindow.Name = "tsbViewPropertiesWindow";
			this.tsbViewPropertiesWindow.Size = new System.Drawing.Size(23, 20);
			this.tsbViewPropertiesWindow.Text = "Properties Window";
			this.tsbViewPropertiesWindow.ToolTipText = "Properties Window (Ctrl+Alt+P)";
			// 
			// tsbViewErrorList
			// 
			this.tsbViewErrorList.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbViewErrorList.Image = global::ModelDesigner.Properties.Resources.ErrorList;
			this.tsbViewErrorList.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbViewErrorList.Name = "tsbViewErrorList";
			this.tsbViewErrorList.Size = new System.Drawing.Size(23, 20);
			this.tsbViewErrorList.Text = "Error List";
			this.tsbViewErrorList.ToolTipText = "Error List (Ctrl+Alt+E)";
			// 
			// toolStripContainer1
			// 
			// 
			// toolStripContainer1.BottomToolStripPanel
			// 
			this.toolStripContainer1.BottomToolStripPanelVisible = false;
			// 
			// toolStripContainer1.ContentPanel
			// 
			this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(746, 2);
			this.toolStripContainer1.Dock = System.Windows.Forms.DockStyle.Top;
			// 
			// toolStripContainer1.LeftToolStripPanel
			// 
			this.toolStripContainer1.LeftToolStripPanelVisible = false;
			this.toolStripContainer1.Location = new System.Drawing.Point(0, 0);
			this.toolStripContainer1.Name = "toolStripContainer1";
			// 
			// toolStripContainer1.RightToolStripPanel
			// 
			this.toolStripContainer1.RightToolStripPanelVisible = false;
			this.toolStripContainer1.Size = new System.Drawing.Size(746, 53);
			this.toolStripContainer1.TabIndex = 1;
			this.toolStripContainer1.Text = "toolStripContainer1";
			// 
			// toolStripContainer1.TopToolStripPanel
			// 
			this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.menuStrip1);
			this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.tsMain);
			// 
			// statusStrip1
			// 
			this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsslStatus,
            this.tspbProgress,
            this.tsslErrors,
            this.tsslWarnings,
            this.tsslMessages});
			this.statusStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
			this.statusStrip1.Location = new System.Drawing.Point(0, 504);
			this.statusStrip1.Name = "statusStrip1";
			this.statusStrip1.ShowItemToolTips = true;
			this.statusStrip1.Size = new System.Drawing.Size(746, 22);
			this.statusStrip1.Stretch = false;
			this.statusStrip1.TabIndex = 7;
			this.statusStrip1.Text = "statusStrip1";
			// 
			// tsslStatus
			// 
			this.tsslStatus.BackColor = System.Drawing.SystemColors.Control;
			this.tsslStatus.Margin = new System.Windows.Forms.Padding(5, 1, 0, 1);
			this.tsslStatus.Name = "tsslStatus";
			this.tsslStatus.Size = new System.Drawing.Size(0, 20);
			// 
			// tspbProgress
			// 
			this.tspbProgress.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.tspbProgress.AutoSize = false;
			this.tspbProgress.Name = "tspbProgress";
			this.tspbProgress.Size = new System.Drawing.Size(100, 17);
			this.tspbProgress.Value = 50;
			this.tspbProgress.Visible = false;
			// 
			// tsslErrors
			// 
			this.tsslErrors.BackColor = System.Drawing.SystemColors.Control;
			this.tsslErrors.Image = global::ModelDesigner.Properties.Resources.ModelError;
			this.tsslErrors.Name = "tsslErrors";
			this.tsslErrors.Size = new System.Drawing.Size(16, 17);
			this.tsslErrors.ToolTipText = "There are errors.";
			this.tsslErrors.Visible = false;
			// 
			// tsslWarnings
			// 
			this.tsslWarnings.BackColor = System.Drawing.SystemColors.Control;
			this.tsslWarnings.Image = global::ModelDesigner.Properties.Resources.ModelWarning;
			this.tsslWarnings.Name = "tsslWarnings";
			this.tsslWarnings.Size = new System.Drawing.Size(16, 17);
			this.tsslWarnings.ToolTipText = "There are warnings";
			this.tsslWarnings.Visible = false;
			// 
			// tsslMessages
			// 
			this.tsslMessages.BackColor = System.Drawing.SystemColors.Control;
			this.tsslMessages.Image = global::ModelDesigner.Properties.Resources.ModelHint;
			this.tsslMessages.Name = "tsslMessages";
			this.tsslMessages.Size = new System.Drawing.Size(16, 17);
			this.tsslMessages.ToolTipText = "There are messages";
			this.tsslMessages.Visible = false;
			// 
			// cmsWindow
			// 
			this.cmsWindow.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiWindowFloating2,
            this.tsmiWindowDockable2,
            this.tsmiWindowAutoHide2,
            this.tsmiWindowHide2});
			this.cmsWindow.Name = "contextMenuStrip1";
			this.cmsWindow.Size = new System.Drawing.Size(129, 92);
			// 
			// tsmiWindowFloating2
			// 
			this.tsmiWindowFloating2.Name = "tsmiWindowFloating2";
			this.tsmiWindowFloating2.Size = new System.Drawing.Size(128, 22);
			this.tsmiWindowFloating2.Text = "Floating";
			// 
			// tsmiWindowDockable2
			// 
			this.tsmiWindowDockable2.Name = "tsmiWindowDockable2";
			this.tsmiWindowDockable2.Size = new System.Drawing.Size(128, 22);
			this.tsmiWindowDockable2.Text = "Dockable";
			// 
			// tsmiWindowAutoHide2
			// 
			this.tsmiWindowAutoHide2.Name = "tsmiWindowAutoHide2";
			this.tsmiWindowAutoHide2.Size = new System.Drawing.Size(128, 22);
			this.tsmiWindowAutoHide2.Text = "Auto Hide";
			// 
			// tsmiWindowHide2
			// 
			this.tsmiWindowHide2.Name = "tsmiWindowHide2";
			this.tsmiWindowHide2.Size = new System.Drawing.Size(128, 22);
			this.tsmiWindowHide2.Text = "Hide";
			// 
			// formIDE
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.AppWorkspace;
			this.ClientSize = new System.Drawing.Size(746, 526);
			this.Controls.Add(dockContainer1);
			this.Controls.Add(dockContainer3);
			this.Controls.Add(this.toolStripContainer1);
			this.Controls.Add(this.statusStrip1);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MainMenuStrip = this.menuStrip1;
			this.Name = "formIDE";
			this.Text = "Persistence Model Designer";
			this.Load += new System.EventHandler(this.formIDE_Load);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.formIDE_FormClosing);
			dockContainer3.ResumeLayout(false);
			this.dwErrorList.ResumeLayout(false);
			this.dwFindResults.ResumeLayout(false);
			dockContainer1.ResumeLayout(false);
			this.dwPropertiesWindow.ResumeLayout(false);
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.tsMain.ResumeLayout(false);
			this.tsMain.PerformLayout();
			this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
			this.toolStripContainer1.TopToolStripPanel.PerformLayout();
			this.toolStripContainer1.ResumeLayout(false);
			this.toolStripContainer1.PerformLayout();
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			this.cmsWindow.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}

using System;
using System.Drawing;
using System.Windows.Forms;

using FENLEVIA.Karvonite.Modeling;
using MP.UndoSystem;

using TD.SandDock;
using IDE = ModelDesigner.Properties.IDEConfiguration;

namespace ModelDesigner.Documents {

	public class IDEDocument : UserControl, IEditCommands {

		private System.ComponentModel.IContainer components;

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}

		///<summary>
		/// The lifetime model.
		/// </summary>
		Model model;
		
		///<summary>
		///  Initializes a new instance of the <see cref='IDEDocument' /> class.
		///</summary>
		public IDEDocument() {
			InitializeComponent();
		}

		///////////////////////////////////////////////////////////////////
		// IEditCommands implementation
		///////////////////////////////////////////////////////////////////		

		bool IEditCommands.CanDelete { get { return this.CanDeleteCore; } }
		/// <summary>
		/// These forward to the virtual Core members. The base returns false and does nothing, so
		/// both commands stay disabled until a subclass overrides them.
		/// </summary>
		bool IEditCommands.CanSelectAll { get { return this.CanSelectAllCore; } }

		void IEditCommands.Delete() { this.DeleteCore(); }		
		void IEditCommands.SelectAll() { this.SelectAllCore(); }

		protected virtual bool CanDeleteCore { get { return false; } }
		protected virtual bool CanSelectAllCore { get { return false; } }

		protected virtual void DeleteCore() {}
		protected virtual void SelectAllCore() {}

		///////////////////////////////////////////////////////////////////
		// undo and redo operations
		///////////////////////////////////////////////////////////////////
	
		/// <summary>
		/// A boolean that indicates if it is possible to undo changes
		/// on the undo stack of the current model.
		/// </summary>
		protected virtual bool CanUndoCore {
			// Undo and redo act on the shared IDE model, not on this document's own model. With no
			// shared model, nothing can be undone.
			get { return ( IDE.Model == null) ? false : IDE.Model.UndoEngine.CanUndo; }
		}

		/// <summary>
		/// Undoes the changes on the top of the undo stack of the current model.
		/// </summary>
		protected virtual void UndoCore() {
			// Call only after CanUndoCore returns true, because a null shared model is not checked
			// here.
			IDE.Model.UndoEngine.Undo();
		}

		/// <summary>
		/// A boolean that indicates if it is possible to redo changes
		/// on the undo stack of the current model.
		/// </summary>
		protected virtual bool CanRedoCore {
			get { return (IDE.Model == null) ? false : IDE.Model.UndoEngine.CanRedo; }
		}

		/// <summary>
		/// Redoes the changes on the undo stack of the current model.
		/// </summary>
		protected virtual void RedoCore() {
			// Check CanRedoCore first, as with UndoCore.
			IDE.Model.UndoEngine.Redo();
		}


		internal virtual bool AllowClose { get { return true; } }

		internal virtual DockControlCloseAction CloseAction { get { return DockControlCloseAction.Dispose; } }

		internal virtual Guid DocumentGuid { get { return Guid.Empty; } }

		internal virtual Image DocumentImage { get { return Properties.Resources.OpenDocument; } }

		internal virtual string DocumentTitle { get { return ""; } }

		internal virtual string DocumentType { get { return ""; } }

		internal Model Model {
			get { return model; }
		}

		internal virtual bool Modified { get { return false; } }

		internal virtual bool ShouldPersistState { get { return false; } }
		
		///<summary>
		/// Sets the lifetime model.
		/// </summary>
		internal void SetModel(Model model) {
			// This model is kept apart from the shared IDE model that undo and redo use.
			this.model = model;
		}
		
		protected void UpdateTitle() {
			// Closing a tab disposes this control by default, so a late title update must skip it.
			// The parent must be a TabbedDocument. A title of "Orders" with unsaved changes shows
			// as "Orders*".
			if(!IsDisposed)
				(Parent as TabbedDocument).TabText = DocumentTitle + (Modified ? "*" : "");
		}
	}
}

/*
 * Shows IDE documents as tabbed documents in a SandDock manager, and each tab's Tag links it back
 * to its IDEDocument. The constructor subscribes to the IDE's model file events, so closing a
 * model file closes every open document that has a Model. No document list is kept here: each
 * lookup and enumeration walks the docking manager's controls lazily.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using TD.SandDock;
using ModelDesigner.Documents;
using IDE = ModelDesigner.Properties.IDEConfiguration;

namespace ModelDesigner
{
	public sealed class DocumentManager
	{
		private SandDockManager dockingManager;

		internal DocumentManager (SandDockManager dockingManager)
		{
			if (dockingManager == null) {
				throw new ArgumentNullException ("dockingManager");
			}

			this.dockingManager = dockingManager;
			IDE.ModelFileClosed += ModelFileClosedHandlingMethod;
			IDE.ModelFileOpened += ModelFileOpenedHandlingMethod;
		}

		private string GetDocumentDisplayName (IDEDocument document)
		{
			string result = document.DocumentTitle;

			// For example, a modified document titled "Model" is shown as "Model*"; the name is
			// only computed when OpenDocument creates the tab.
			if (document.Modified) {
				result += "*";
			}

			return result;
		}
		private void ModelFileClosedHandlingMethod (object sender, EventArgs e)
		{
			// Snapshot the documents first, so the loop does not run over the lazily enumerated
			// dock controls while tabs are being closed.
			List<IDEDocument> documents = new List<IDEDocument> (Documents);
			foreach (IDEDocument document in documents) {
				// Only documents bound to a model are closed; other documents stay open.
				if (document.Model != null) {
					Close (document);
				}
			}
		}
		private void ModelFileOpenedHandlingMethod (object sender, EventArgs e)
		{
		}
		internal IDEDocument ActiveDocument {
			get {
				if (dockingManager.ActiveTabbedDocument != null) {
					// The Tag is set in OpenDocument; a tab whose Tag is not an IDEDocument yields
					// null.
					return dockingManager.ActiveTabbedDocument.Tag as IDEDocument;
				} else {
					return null;
				}
			}
			set {
				// Only activates a document that already has a tab; a document without one is
				// ignored, not opened.
				TabbedDocument tabbedDocument = FindTabbedDocument (value);
				if (tabbedDocument != null) {
					tabbedDocument.Open ();
				}
			}
		}
		internal void Close (IDEDocument document)
		{
			TabbedDocument tabbedDocument = FindTabbedDocument (document);

			if (tabbedDocument != null) {
				// Detach the properties window first so it stops showing the document being
				// closed.
				if (IDE.PropertiesWindow.Client == document) {
					IDE.PropertiesWindow.Client = null;
				}

				tabbedDocument.Close ();
			}
		}
		internal void CloseActive ()
		{
			DockControl dockControl = dockingManager.ActiveTabbedDocument;

			if (dockControl != null) {
				dockControl.Close ();
			}
		}
		internal void CloseAll ()
		{
			foreach (TabbedDocument tabbedDocument in TabbedDocuments) {
				tabbedDocument.Close ();
			}
		}
		internal void CloseAllButThis (TabbedDocument document)
		{
			foreach (TabbedDocument tabbedDocument in TabbedDocuments) {
				if (document != tabbedDocument) {
					tabbedDocument.Close ();
				}
			}
		}
		internal IEnumerable<IDEDocument> Documents {
			get {
				foreach (TabbedDocument tab in TabbedDocuments) {
					yield return tab.Tag as IDEDocument;
				}
			}
		}
		internal IDEDocument Find (Guid guid)
		{
			TabbedDocument tabbedDocument = FindTabbedDocument (guid);
			
			if (tabbedDocument != null) {
				return tabbedDocument.Tag as IDEDocument;
			} else {
				return null;
			}
		}
		internal TabbedDocument FindTabbedDocument (Guid guid)
		{
			// Returns null when no control has that guid or the control is not a TabbedDocument.
			return dockingManager.FindControl (guid) as TabbedDocument;
		}
		internal TabbedDocument FindTabbedDocument (IDEDocument document)
		{
			foreach (TabbedDocument tabbedDocument in TabbedDocuments) {
				// Reference comparison of the Tag against the document.
				if (tabbedDocument.Tag == document) {
					return tabbedDocument;
				}
			}

			return null;
		}
		internal IEnumerable GetDocuments (Type type)
		{
			foreach (IDEDocument document in Documents) {
				// Subclasses match too, so typeof(IDEDocument) returns every document.
				if (type.IsAssignableFrom (document.GetType ())) {
					yield return document;
				}
			}
		}
		internal void OpenDocument (IDEDocument document)
		{
			TabbedDocument tabbedDocument = FindTabbedDocument (document);

			// An existing tab is reused; otherwise a new tab is built from the document's own
			// settings.
			if (tabbedDocument == null) {				
				document.Dock = DockStyle.Fill;

				tabbedDocument = new TabbedDocument (dockingManager, document, GetDocumentDisplayName (document));
				tabbedDocument.AllowClose = document.AllowClose;
				tabbedDocument.BackColor = document.BackColor;
				tabbedDocument.BorderStyle = TD.SandDock.Rendering.BorderStyle.None;
				tabbedDocument.CloseAction = document.CloseAction;
				tabbedDocument.PersistState = document.ShouldPersistState;
				tabbedDocument.Tag = document;
				tabbedDocument.MaximumTabWidth = 400;
				// Giving the tab the document's guid lets Find(Guid) locate it later.
				tabbedDocument.Guid = document.DocumentGuid;
			}

			// Runs for new and existing tabs alike, so opening an already open document brings its
			// tab forward.
			tabbedDocument.Open ();
		}
		internal IEnumerable<TabbedDocument> TabbedDocuments {
			get {
				foreach (DockControl dockControl in dockingManager.GetDockControls()) {
					TabbedDocument tabbedDocument = dockControl as TabbedDocument;
					if (tabbedDocument != null) {
						yield return tabbedDocument;
					}
				}
			}
		}		
	}
}

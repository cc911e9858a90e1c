using System;
using System.Windows.Forms;

namespace ModelDesigner.Tools
{
	/// <summary>
	/// Tree view where a second single click on the already selected node starts label editing, and
	/// new labels go through ValidateLabelEdit before being accepted.
	/// </summary>
	public class TreeViewEx : TreeView
	{
		private const int WM_TIMER = 0x0113;

		private bool triggerLabelEdit = false;
		private string viewedLabel;
		private bool wasDoubleClick = false;

		public TreeViewEx () : base ()
		{
			// Request notifications about messages
			this.SetStyle (ControlStyles.EnableNotifyMessage, true);
		}

		/// <summary>
		/// Ends the label edit, cancels the native change and raises ValidateLabelEdit.
		/// If validation is cancelled, the node text is reset to the label that was edited.
		/// </summary>
		protected override void OnAfterLabelEdit (NodeLabelEditEventArgs e)
		{
			//After a label edition is completed we must not allow LabelEdit
			LabelEdit = false;
			// The native edit is always cancelled; the node text changes only through the
			// validation path or the handlers.
			e.CancelEdit = true;
		
			// If the user cancels the edit, then e.Label contains null string.
			if (e.Label == null) {
				return;
			}

			ValidateLabelEditEventArgs vlee = new ValidateLabelEditEventArgs (e.Label);
			OnValidateLabelEdit (vlee);

			if (vlee.Cancel) {
				// A rejected label puts back the label shown before editing began.
				e.Node.Text = viewedLabel;
			} else {
				base.OnAfterLabelEdit (e);
			}
		}

		/// <summary>
		/// Sets the text of the selected node to the label that was shown before editing.
		/// </summary>
		protected override void OnBeforeLabelEdit (NodeLabelEditEventArgs e)
		{
			// Restores the label captured in StartLabelEdit before the native editor opens.
			SelectedNode.Text = viewedLabel;
		}

		/// Resets the pending label edit trigger.
		protected override void OnClick (EventArgs e)
		{
			// A click event clears the pending edit set by OnMouseUp.
			triggerLabelEdit = false;
			base.OnClick (e);
		}

		protected override void OnDoubleClick (EventArgs e)
		{
			wasDoubleClick = true;
			base.OnDoubleClick (e);
		}

		/// <summary>
		/// Right-click with the mouse selects the node under the mouse.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseDown (MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right) {
				TreeNode clickedNode = GetNodeAt (e.X, e.Y);
				if (clickedNode != null) {
					SelectedNode = clickedNode;
				}
			} else if (e.Button == MouseButtons.Left) {
				// Mono raises MouseDown before it selects the clicked node; selecting it here first
				// keeps the order that Windows has.
				TreeNode clickedNode = GetNodeAt (e.X, e.Y);
				if (clickedNode != null && clickedNode.Bounds.Contains (e.Location)) {
					SelectedNode = clickedNode;
				}
			}
			base.OnMouseDown (e);
		}

		/// <summary>
		/// Left-click with the mouse starts a label editing only if the current node
		/// in the treeView is the node that the user clicks on.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseUp (MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left) {
				TreeNode mouseSelectedNode = SelectedNode;
				// Editing is armed only when the button is released over the node that is already
				// selected.
				if (mouseSelectedNode == GetNodeAt (e.X, e.Y)) {
					// The mouse-up that ends a double click consumes the flag instead of arming an
					// edit.
					if (wasDoubleClick == true) {
						wasDoubleClick = false;
					} else {
						triggerLabelEdit = true;
					}
				}
			}
			base.OnMouseUp (e);
		}

		/// <summary>
		/// Offers the key to the items of the ContextMenuStrip (F2 renames), which Mono, unlike
		/// Windows, does not do.
		/// </summary>
		protected override bool ProcessCmdKey (ref Message msg, Keys keyData)
		{
			if (ContextMenuStrip != null) {
				foreach (ToolStripItem item in ContextMenuStrip.Items) {
					ToolStripMenuItem menuItem = item as ToolStripMenuItem;
					if (menuItem != null && menuItem.ShortcutKeys == keyData && menuItem.Available && menuItem.Enabled) {
						menuItem.PerformClick ();
						return true;
					}
				}
			}
			return base.ProcessCmdKey (ref msg, keyData);
		}

		protected override void OnNotifyMessage (Message m)
		{
			// After the click, wait for a timer message in order to enter
			// edit mode. The trigger is reset before starting the label edit.
			if ((triggerLabelEdit == true) && (m.Msg == WM_TIMER)) {
				// Cleared before StartLabelEdit so a later timer message cannot start a second
				// edit.
				triggerLabelEdit = false;
				StartLabelEdit ();
			}

			// Default message handler
			base.OnNotifyMessage (m);
		}

		public void BeginEdit ()
		{
			StartLabelEdit ();
		}

		public void StartLabelEdit ()
		{
			TreeNode mouseSelectedNode = SelectedNode;
			if (mouseSelectedNode == null) {
				return;
			}
			// Recorded before the before-edit event so OnBeforeLabelEdit can restore it.
			viewedLabel = mouseSelectedNode.Text;
			NodeLabelEditEventArgs nlee = new NodeLabelEditEventArgs (mouseSelectedNode);
			base.OnBeforeLabelEdit (nlee);
			if (!nlee.CancelEdit) {
				// LabelEdit is switched on only for this one edit; OnAfterLabelEdit switches it
				// off again.
				LabelEdit = true;
				mouseSelectedNode.BeginEdit ();
			}
		}

		public event EventHandler<ValidateLabelEditEventArgs> ValidateLabelEdit;

		/// <summary>
		/// Raises the ValidateLabelEdit event. Called by OnAfterLabelEdit.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnValidateLabelEdit (ValidateLabelEditEventArgs e)
		{
			EventHandler<ValidateLabelEditEventArgs> handler = ValidateLabelEdit;
			if (handler != null) {
				handler (this, e);
			}
		}
	}
}

/*
 * Shows the open model's errors, warnings and messages in a grid and keeps it in step with the
 * model. When a model file opens, the control subscribes to that model's error and element events;
 * each event adds, updates or removes rows, then refreshes the counts and raises Updated. The
 * errors dictionary maps each ModelElementError to its row, and each row's Tag holds the same
 * error. The three toolbar toggles hide or show rows by level, and the commands are enabled only
 * while a visible row is selected.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using FENLEVIA.Karvonite.Modeling;
using ModelDesigner.Documents;
using ModelDesigner.Properties;
using System.Drawing;
using ModelDesigner.Rendering;
using ModelDesigner.Presentation;
using IDE = ModelDesigner.Properties.IDEConfiguration;

namespace ModelDesigner.Tools
{
    public partial class ErrorList : IDETool
    {
        /// <summary>
        /// Per-level totals from the last UpdateControls, plus the nesting depth for BeginUpdate
        /// and EndUpdate.
        /// </summary>
        int
            errorCount,
            messageCount,
            updateCount,
            warningCount;
        /// <summary>
        /// Holds one entry per grid row, keyed by the error. It must be cleared or removed from
        /// whenever rows are, because PopulateError adds to it and would throw on a duplicate key.
        /// </summary>
        readonly Dictionary<ModelElementError, DataGridViewRow> errors = new Dictionary<ModelElementError, DataGridViewRow>();

        public ErrorList()
        {
            InitializeComponent();

            // DesignMode is not yet set in a constructor; the usage mode is.
            if (System.ComponentModel.LicenseManager.UsageMode != System.ComponentModel.LicenseUsageMode.Designtime)
            {
                // Registers this instance globally and hooks file open and close, but only at run
                // time, so the forms designer does not attach real handlers.
                IDE.ErrorList = this;
                toolStrip1.Renderer = Renderer.IDEToolRenderer;

                IDE.ModelFileClosed += ModelFileClosedHandlingMethod;
                IDE.ModelFileOpened += ModelFileOpenedHandlingMethod;

                UpdateCommands();
            }
        }

        /// <summary>
        /// The first four values follow the grid's column order (Image, Index, ErrorNumber,
        /// Description), so casting one gives a cell index.
        /// </summary>
        enum CellKind { ErrorLevel, Index, ErrorNumber, Message, Element }

        bool CanShowError(ModelElementError error)
        {
            if (error.ErrorLevel == ErrorLevel.Message && tsbMessages.Checked) { return true; }
            if (error.ErrorLevel == ErrorLevel.Warning && tsbWarnings.Checked) { return true; }

            // A level equal to default(ErrorLevel) is shown whatever the toggles say.
            return (error.ErrorLevel == ErrorLevel.Error && tsbErrors.Checked) || error.ErrorLevel == default(ErrorLevel);
        }

        Image GetErrorImage(ModelElementError error)
        {
            if (error.ErrorLevel == ErrorLevel.Message) { return Resources.ModelHint; }
            if (error.ErrorLevel == ErrorLevel.Warning) { return Resources.ModelWarning; }
            if (error.ErrorLevel == ErrorLevel.Error) { return Resources.ModelError; }
            
            // Any other level gets the error icon, as UpdateControls also counts it as an error.
            return Resources.ModelError;
        }

        void ModelElementRemovedHandlingMethod(object sender, ModelElementEventArgs e)
        {
            List<DataGridViewRow> removedRows = new List<DataGridViewRow>();

            // The matching rows are collected first and removed afterwards, because removing rows
            // while enumerating Rows would change the collection being enumerated.
            foreach (DataGridViewRow errorRow in dataGridView1.Rows)
            {
                if ((errorRow.Tag as ModelElementError).ElementId == e.Element.Id)
                {
                    removedRows.Add(errorRow);
                }
            }

            foreach (DataGridViewRow removeRow in removedRows)
            {
                dataGridView1.Rows.Remove(removeRow);
                errors.Remove(removeRow.Tag as ModelElementError);
            }
            UpdateControls();
            OnUpdated(EventArgs.Empty);
        }

        void ModelErrorAddedHandlingMethod(object sender, ModelElementErrorEventArgs e)
        {
            DataGridViewRow row;
            // If the error already has a row, only its message text is refreshed, so the
            // dictionary never gets a duplicate key.
            errors.TryGetValue(e.Error, out row);
            if (row == null)
            {
                PopulateError(e.Error);
            }
            else
            {
                row.Cells[(int)CellKind.Message].Value = e.Error.Message;
            }

            // Re-sorts by the current column; any sort order other than Ascending is treated as
            // Descending.
            dataGridView1.Sort(dataGridView1.SortedColumn, dataGridView1.SortOrder == SortOrder.Ascending ? System.ComponentModel.ListSortDirection.Ascending : System.ComponentModel.ListSortDirection.Descending);

            // Renumbers after sorting so the Index column follows display order; three rows get 1,
            // 2 and 3 from top to bottom.
            for (int index = 0; index < dataGridView1.Rows.Count; index++)
            {
                dataGridView1.Rows[index].Cells[(int)CellKind.Index].Value = index + 1;
            }

            UpdateControls();
            OnUpdated(EventArgs.Empty);
        }

        void ModelErrorRemovedHandlingMethod(object sender, ModelElementErrorEventArgs e)
        {
            // An error has no row once its element's rows were removed.
            DataGridViewRow row;
            if (errors.TryGetValue(e.Error, out row))
            {
                dataGridView1.Rows.Remove(row);
            }
            errors.Remove(e.Error);

            UpdateControls();
            OnUpdated(EventArgs.Empty);
        }

        void ModelFileClosedHandlingMethod(object sender, EventArgs e)
        {
            Populate();
            UpdateCommands();
            // Without a model there is nothing to select or explain, so the context menu is
            // detached until a file opens.
            dataGridView1.ContextMenuStrip = null;
        }

        void ModelFileOpenedHandlingMethod(object sender, EventArgs e)
        {
            IDE.Model.ErrorAdded += ModelErrorAddedHandlingMethod;
            // A full reload rebuilds the whole list, while the other three handlers apply single
            // changes.
            IDE.Model.Loaded += (a,c)=> Populate();
            IDE.Model.ElementRemoved += ModelElementRemovedHandlingMethod;
            IDE.Model.ErrorRemoved += ModelErrorRemovedHandlingMethod;
            dataGridView1.ContextMenuStrip = contextMenuStrip1;
            Populate();
        }

        EventHandler updated;

        /// <summary>
        /// The synchronized accessors lock on this instance while a handler is added or removed.
        /// </summary>
        internal event EventHandler Updated
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { updated += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { updated -= value; }
        }

        void OnUpdated( EventArgs e)
        {
            // Copying to a local first means a handler removed between the null check and the call
            // cannot cause a null invocation.
            EventHandler handler = updated;
            if (null != handler)
            {
                handler(this, e);
            }
        }

        void Populate()
        {
            // Clears the grid and the dictionary together so PopulateError can add every model
            // error without a duplicate key.
            dataGridView1.Rows.Clear();
            errors.Clear();

            try
            {
                if (IDE.Model == null)
                {
                    // On this early return the finally block still refreshes the counts and
                    // commands, but Updated is not raised.
                    return;
                }

                foreach (ModelElementError error in IDE.Model.Errors)
                {
                    PopulateError(error);
                }

                // Sorting the Image column goes through dataGridView1_SortCompare, so rows are
                // ordered by error level.
                dataGridView1.Sort(dataGridView1.Columns["Image"], System.ComponentModel.ListSortDirection.Ascending);

                int num = 1;
                foreach (DataGridViewRow errorRow in dataGridView1.Rows)
                {
                    errorRow.Cells[(int)CellKind.Index].Value = num;
                    num++;
                }
            }
            finally
            {
                UpdateControls();
                UpdateCommands();
            }

            OnUpdated(EventArgs.Empty);
        }

        /// <summary>
        /// The caller must make sure the error has no row yet. The index written here is the row's
        /// position at the time it is added; callers renumber after sorting.
        /// </summary>
        void PopulateError(ModelElementError error)
        {
            int index = dataGridView1.Rows.Count;

            dataGridView1.Rows.Add(
                new object[]
                {
                    GetErrorImage(error),
                    index + 1,
                    error.ErrorNumber,
                    error.Message
                });
            dataGridView1.Rows[index].Tag = error;
            // The row stays in the grid and the dictionary even when the filter hides it.
            dataGridView1.Rows[index].Visible = CanShowError(error);

            errors.Add(error, dataGridView1.Rows[index]);
        }

        void ShowHideRows()
        {
            foreach (DataGridViewRow row in dataGridView1.Rows)
            {
                ModelElementError error = row.Tag as ModelElementError;
                if (error != null)
                {
                    // Rows whose Tag is not a ModelElementError keep their current visibility.
                    row.Visible = CanShowError(error);
                }
            }

            UpdateControls();
            // A selected row that is now hidden is no selection for the commands.
            UpdateCommands();
        }
 
        void UpdateCommands()
        {
            tsmiSelectOnModelView.Enabled = SelectedError != null;
            tsmiShowErrorHelp.Enabled = SelectedError != null;
            tsbShowErrorHelp.Enabled = tsmiShowErrorHelp.Enabled;
        }

        void UpdateControls()
        {
            errorCount = 0;
            warningCount = 0;
            messageCount = 0;

            // Counts every row, hidden ones too, so the toolbar shows totals rather than what the
            // filter leaves visible.
            foreach (DataGridViewRow row in dataGridView1.Rows)
            {
                ModelElementError error = row.Tag as ModelElementError;
                if (error != null)
                {
                    switch( error.ErrorLevel )
                    {
                        case ErrorLevel.Message:
                            messageCount++;
                            break;

                        case ErrorLevel.Warning:
                            warningCount++;
                            break;

                        default:
                            errorCount++;
                            break;
                    }
                }
            }

            // Replaces the button caption with a count; 1 gives "1 Error", while 0 and 2 give "0
            // Errors" and "2 Errors".
            tsbErrors.Text = string.Format( "{0} Error{1}", errorCount, errorCount==1?"":"s" );
            tsbWarnings.Text = string.Format( "{0} Warning{1}", warningCount, warningCount==1?"":"s" );
            tsbMessages.Text = string.Format( "{0} Message{1}", messageCount, messageCount==1?"":"s" );
        }
     
        // --- Methods

        internal void BeginUpdate()
        {
            // Calls nest: scroll bars are hidden on the first BeginUpdate and only come back when
            // the matching last EndUpdate brings the count back to zero.
            updateCount++;
            if( updateCount == 1 )
            {
                dataGridView1.ScrollBars = ScrollBars.None;
            }
        }

        internal void EndUpdate()
        {
            // An EndUpdate with no open BeginUpdate is ignored, so the count never goes negative.
            if( updateCount > 0 )
            {
                updateCount--;
                if( updateCount == 0 )
                {
                    dataGridView1.ScrollBars = ScrollBars.Both;
                }
            }
        }

        // --- Properties

        internal int ErrorCount
        {
            get { return errorCount; }
        }

        internal int MessageCount
        {
            get { return messageCount; }
        }

        internal int WarningCount
        {
            get { return warningCount; }
        }

        internal ModelElementError SelectedError
        {
            get 
            {
                // The grid allows a single selected row; a selected row that the filter has hidden
                // counts as no selection.
                if ((dataGridView1.SelectedRows.Count == 0) || !dataGridView1.SelectedRows[0].Visible) 
                { 
                    return null; 
                }

                return dataGridView1.SelectedRows[0].Tag as ModelElementError; 
            }
        }

        internal bool ShowErrors
        {
            get { return tsbErrors.Checked; }
            set
            {
                tsbErrors.Checked = value;
                // Changing a filter in code reapplies it to every row at once, just as the toolbar
                // button does.
                ShowHideRows();
            }
        }

        internal bool ShowMessages
        {
            get { return tsbMessages.Checked; }
            set
            {
                tsbMessages.Checked = value;
                ShowHideRows();
            }
        }

        internal bool ShowWarnings
        {
            get { return tsbWarnings.Checked; }
            set
            {
                tsbWarnings.Checked = value;
                ShowHideRows();
            }
        }

        private void dataGridView1_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            UpdateCommands();
        }

        private void tsbErrors_Click(object sender, EventArgs e)
        {
            // Handles all three filter buttons; they do not toggle on their own, so the sender's
            // check state is flipped here.
            var button = (ToolStripButton)sender;
            button.Checked = !button.Checked;

            ShowHideRows();
        }

        private void tsmiSelectOnModelView_Click(object sender, EventArgs e)
        {
            // Assumes a selection exists. UpdateCommands disables this item when SelectedError is
            // null, and runs on cell click, on Populate and when rows are shown or hidden.
            IDE.ModelView.Select( SelectedError.ElementId );
            IDE.DocumentManager.OpenDocument(IDE.ModelView);
        }

        private void dataGridView1_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Runs the menu item's click, so a double-click selects the error's element just as
            // the menu does.
            tsmiSelectOnModelView.PerformClick();
        }

        /// <summary>
        /// The image column cannot be compared by value, so the ErrorLevel of each row's error
        /// decides its order; other columns keep the grid's default comparison.
        /// </summary>
        private void dataGridView1_SortCompare(object sender, DataGridViewSortCompareEventArgs e)
        {
            if( e.Column.Index == (int)CellKind.ErrorLevel )
            {
                ErrorLevel errorLevel1 = (dataGridView1.Rows[e.RowIndex1].Tag as ModelElementError).ErrorLevel;
                ErrorLevel errorLevel2 = (dataGridView1.Rows[e.RowIndex2].Tag as ModelElementError).ErrorLevel;
                e.SortResult = errorLevel1.CompareTo(errorLevel2);
            }

            // Handled is set only for the level column, so that the grid falls back to its own
            // comparison everywhere else.
            e.Handled = e.Column.Index == (int)CellKind.ErrorLevel;
        }

        private void tsmiShowErrorHelp_Click(object sender, EventArgs e)
        {
            // Fills the shared help form with the selected error and shows it as a modal dialog.
            ErrorHelpForm.Default.Error = SelectedError;
            ErrorHelpForm.Default.ShowDialog();
        }
    }
}

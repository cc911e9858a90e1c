using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

using FENLEVIA.Karvonite.Modeling;
using IDE = ModelDesigner.Properties.IDEConfiguration;

namespace ModelDesigner
  {
  /// <summary>
  /// A class holding different user dialogs (message boxes, file dialogs).
  /// </summary>
  static class Dialogs
    {
    const string dialogTitle = "Persistence Model Designer";

    /// <summary>
    /// Shows a Yes/No dialog with a given message, (supposedly) asking
    /// a user to confirm deleting of one or several objects.
    /// </summary>
    /// <param name="message">Message to be displayed.</param>
    internal static DialogResult ConfirmDelete(string message)
      {
      // Button2 makes No the default, so pressing Enter does not delete anything by accident.
      return MessageBox.Show(message, dialogTitle,
        MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation,
        MessageBoxDefaultButton.Button2);
      }

    /// <summary>
    /// Shows a confirmation dialog for a single element.
    /// </summary>
    /// <param name="element">Element to be deleted.</param>
    internal static bool ConfirmElementDeletion(ModelElement element)
      {
      string message;
      // A null element stands for a multiple selection and gets a generic plural prompt.
      if (element != null)
        message = string.Format("Delete '{0}' from model?", element.DisplayName);
      else
        message = "Delete selected elements from model?";
      return ConfirmDelete(message) == DialogResult.Yes;
      }

    /// <summary>
    /// Generates a string filter for all dialogs using model (.pmd) files.
    /// </summary>
    internal static string ModelFileFilter
      {
      get
        {
        // The model extension fills both the description and the pattern, so the first filter
        // entry always matches the extension set as DefaultExt elsewhere.
        return string.Format("Karvonite Model (*.{0})|*.{1}|Any File (*.*)|*.*", Model.DefaultExtension, Model.DefaultExtension);
        }
      }

    /// <summary>
    /// Shows an OpenFile dialog that selects an assembly file.
    /// </summary>
    /// <param name="model">Model to which files are being added.</param>
    /// <returns>Selected file or empty string if the dialog was canceled.</returns>
    internal static string OpenComponentFileDialog(Model model)
      {
      OpenFileDialog dialog = new OpenFileDialog();
      dialog.DefaultExt = "dll";
      dialog.Filter = "Assembly Files (*.exe;*.dll)|*.exe;*.dll";
      dialog.Title = "Add Assembly";
      // FileOk runs before the dialog closes, so setting e.Cancel keeps it open and lets the user
      // pick another file instead of returning a duplicate assembly.
      dialog.FileOk += delegate(object sender, CancelEventArgs e)
        {
        // A null model skips the duplicate check, so any chosen file is accepted.
        if (model != null)
          {
          string fileName = (sender as OpenFileDialog).FileName;
          if (model.FindAssembly(fileName) != null)
            {
            Dialogs.ShowInformation("An assembly with this name already exists.");
            e.Cancel = true;
            }
          }
        };
      // Callers test for an empty string rather than null to detect a cancelled dialog.
      return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : string.Empty;
      }

    /// <summary>
    /// Shows the Open dialog that selects a model file.
    /// </summary>
    /// <returns>Selected file name or an empty string if the dialog was cancelled.</returns>
    internal static string OpenModelFileDialog()
      {
      OpenFileDialog dialog = new OpenFileDialog();
      dialog.DefaultExt = Model.DefaultExtension;
      dialog.Filter = ModelFileFilter;
      // FilterIndex is 1-based, so this selects the model filter rather than the "Any File" entry.
      dialog.FilterIndex = 1;
      dialog.Title = "Open Model";
      return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : string.Empty;
      }

    /// <summary>
    /// Shows a confirmation message box with the Yes/No buttons.
    /// </summary>
    /// <param name="message">Message to be displayed.</param>
    /// <returns>User input result.</returns>
    internal static DialogResult RequestConfirmation(string message)
      {
      return RequestConfirmation(message, false);
      }

    /// <summary>
    /// Shows a confirmation message box with the Yes/No buttons and,
    /// optionally, the Cancel button.
    /// </summary>
    /// <param name="message">Message to be displayed.</param>
    /// <param name="cancelButton">If <b>true</b>, a Cancel button is added to the Yes/No
    /// confirmation dialog.</param>
    /// <returns>User input result.</returns>
    internal static DialogResult RequestConfirmation(string message, bool cancelButton)
      {
      MessageBoxButtons buttons;
      // Callers that need a third way out, such as abandoning an operation, pass true and must
      // also handle DialogResult.Cancel.
      if (cancelButton)
        buttons = MessageBoxButtons.YesNoCancel;
      else
        buttons = MessageBoxButtons.YesNo;
      return MessageBox.Show(message, dialogTitle, buttons, MessageBoxIcon.Question);
      }

    /// <summary>
    /// Asks whether or not the file that could not be loaded should be
    /// removed from the Recent list.
    /// </summary>
    /// <param name="fileName">File to be checked.</param>
    internal static void RemoveFromRecentList(string fileName)
      {
      // Only an explicit Yes removes the entry; No or closing the box keeps the file in the Recent
      // list.
      if (RequestConfirmation(string.Format("The file '{0}' cannot be opened. Do you want to remove the reference to it from the Recent list?", fileName))
        == DialogResult.Yes)
        IDE.RecentModels.Remove(fileName);
      }

    /// <summary>
    /// Shows the SaveAs dialog that selects a file for the model.
    /// </summary>
    /// <param name="fileName">Proposed save location.</param>
    /// <returns>Selected file name or an empty string if the dialog was cancelled.</returns>
    internal static string SaveModelFileDialog(string fileName)
      {
      // Only a name with no extension gets the model extension; a name that already has some other
      // extension is proposed unchanged.
      if (System.IO.Path.GetExtension(fileName) == "")
        fileName = System.IO.Path.ChangeExtension(fileName, Model.DefaultExtension);
      SaveFileDialog dialog = new SaveFileDialog();
      dialog.DefaultExt = Model.DefaultExtension;
      dialog.FileName = fileName;
      dialog.Filter = ModelFileFilter;
      dialog.FilterIndex = 1;
      dialog.Title = "Save Model As";
      return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : string.Empty;
      }

    #region Message Boxes

    /// <summary>
    /// Displays an error message box with the icon and OK button.
    /// </summary>
    /// <param name="message">Message to be displayed.</param>
    internal static void ShowError(string message)
      {
      // All message boxes share one caption so every prompt is labeled with the designer's title.
      MessageBox.Show(message, dialogTitle,
        MessageBoxButtons.OK, MessageBoxIcon.Hand);
      }

    /// <summary>
    /// Shows an information message box with the OK button.
    /// </summary>
    /// <param name="message">Message to be displayed.</param>
    internal static void ShowInformation(string message)
      {
      MessageBox.Show(message, dialogTitle,
        MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
      }

    /// <summary>
    /// Shows a warning message box with the OK button.
    /// </summary>
    /// <param name="message">Message to be displayed.</param>
    internal static void ShowWarning(string message)
      {
      MessageBox.Show(message, dialogTitle,
        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
      }

    #endregion
    }
  }

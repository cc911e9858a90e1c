/*
 * Shows one validation error and its help text. Setting Error fills both the label and the text
 * box, so it has to be set before the dialog is shown.
 */
using System.Drawing;
using System.Windows.Forms;
using FENLEVIA.Karvonite.Modeling;

namespace ModelDesigner.Presentation
{
	/// <summary>
	/// Show Error Help: the error with the help text that ErrorHelpProvider keeps for its number.
	/// </summary>
	public class ErrorHelpForm : DialogForm<ErrorHelpForm>
	{
		private ModelElementError error;
		private Label lblError;
		private TextBox tbHelp = new TextBox();

		public ErrorHelpForm()
		{
			Text = "Error Help";
			ClientSize = new Size(420, 220);

			lblError = AddLabel("", 12, 12, 396, 32);
			lblError.Font = new Font(Font, FontStyle.Bold);
			tbHelp.Multiline = true;
			tbHelp.ReadOnly = true;
			tbHelp.TabStop = false;
			tbHelp.ScrollBars = ScrollBars.Vertical;
			tbHelp.SetBounds(12, 48, 396, 124);
			Controls.Add(tbHelp);
			AcceptButton = CancelButton = AddButton("OK", DialogResult.OK);
		}

		internal ModelElementError Error
		{
			get { return error; }
			set
			{
				error = value;
				// ErrorLevel prints by its enum name, so an error numbered 400 at level Error
				// reads "Error 400: " followed by its message.
				lblError.Text = string.Format("{0} {1}: {2}", error.ErrorLevel, error.ErrorNumber, error.Message);
				// When the provider gives null for this number, the fixed sentence is shown
				// instead.
				tbHelp.Text = ErrorHelpProvider.GetErrorDescription(error.ErrorNumber) ?? "No help is available for this error.";
			}
		}
	}
}

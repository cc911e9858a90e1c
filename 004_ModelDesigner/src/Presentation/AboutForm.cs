/*
 * Shows the product name and the designer assembly's version; the single OK button is both accept
 * and cancel, so Enter and Esc both close it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ModelDesigner.Presentation
{
	/// <summary>
	/// Help > About: the product name and version.
	/// </summary>
	public class AboutForm : DialogForm<AboutForm>
	{
		public AboutForm()
		{
			Text = "About Persistence Model Designer";
			ClientSize = new Size(320, 110);

			AddLabel("Persistence Model Designer\nVersion " + typeof(AboutForm).Assembly.GetName().Version, 12, 12, 296, 50);
			AcceptButton = CancelButton = AddButton("OK", DialogResult.OK);
		}
	}
}

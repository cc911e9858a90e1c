/*
 * Builds a borderless white splash window, centred on screen, that shows the program's title above
 * a loading note.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ModelDesigner.Presentation
{
	/// <summary>
	/// Shown while the designer starts; formIDE_Load closes it.
	/// </summary>
	public class SplashForm : DialogForm<SplashForm>
	{
		public SplashForm()
		{
			FormBorderStyle = FormBorderStyle.None;
			StartPosition = FormStartPosition.CenterScreen;
			BackColor = Color.White;
			ClientSize = new Size(360, 110);

			// Both labels span the full 360-pixel client width, so their centred text sits in the
			// middle of the window.
			Label title = AddLabel("Persistence Model Designer", 0, 25, 360, 30);
			title.Font = new Font("Tahoma", 14F, FontStyle.Bold);
			title.TextAlign = ContentAlignment.MiddleCenter;
			AddLabel("Loading...", 0, 65, 360, 20).TextAlign = ContentAlignment.MiddleCenter;
		}
	}
}

using System;
using System.Windows.Forms;
using ModelDesigner.Presentation;
using IDE = ModelDesigner.Properties.IDEConfiguration;

namespace ModelDesigner
{
	/// <summary>
	/// Starts the Persistence Model Designer.
	/// </summary>
	internal static class Program
	{
		/// <summary>
		/// The first argument, when it names a file, is the model to open (formIDE_Load).
		/// </summary>
		[STAThread]
		private static void Main(String[] args)
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);

			IDE.Args = args;

			// formIDE_Load closes the splash once the main window is ready.
			SplashForm.Default.Show();
			Application.DoEvents();

			Application.Run(new formIDE());
		}
	}
}

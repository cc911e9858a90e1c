using System.Windows.Forms;

namespace ModelDesigner.Tools
{
	/// <summary>
	/// The base of the tool windows that the IDE docks (Error List, Find Results).
	/// </summary>
	public class IDETool : UserControl
	{
	}
}

using System.ComponentModel;

namespace ModelDesigner.Tools
{
	/// <summary>
	/// The new label of a TreeViewEx node; setting Cancel rejects it.
	/// </summary>
	public class ValidateLabelEditEventArgs : CancelEventArgs
	{
		private string label;

		public ValidateLabelEditEventArgs(string label)
		{
			this.label = label;
		}

		public string Label
		{
			get { return label; }
		}
	}
}

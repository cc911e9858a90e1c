using System.Drawing;

namespace ModelDesigner
{
	/// <summary>
	/// A document whose selection the Properties window shows and renames.
	/// </summary>
	public interface IPropertiesWindowClient
	{
		bool CanRename(object obj);

		void Rename(string newName);

		Image GetImage(object obj);

		string GetObjectKind(object obj);

		string GetObjectName(object obj);

		/// <summary>
		/// Gives null when nothing is selected.
		/// </summary>
		object[] GetSelectedObjects();
	}
}

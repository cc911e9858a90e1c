namespace ModelDesigner
{
	/// <summary>
	/// The Edit menu commands that the active document or tool carries out (IDE.EditCommands).
	/// </summary>
	public interface IEditCommands
	{
		bool CanDelete { get; }

		bool CanSelectAll { get; }

		void Delete();

		void SelectAll();
	}
}

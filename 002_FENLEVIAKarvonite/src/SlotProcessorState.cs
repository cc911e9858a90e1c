/*
 * Tracks whether a slot processor is currently open or closed.
 */
namespace FENLEVIA.Karvonite
{
	internal enum SlotProcessorState
	{
		Closed, Open
	
	} // SlotProcessorState

} // FENLEVIA.Karvonite

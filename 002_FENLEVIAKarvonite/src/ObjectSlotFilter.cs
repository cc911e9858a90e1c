/*
 * Selects direct objects, indirect objects, or both when choosing slots.
 */
namespace FENLEVIA.Karvonite
{
	internal enum ObjectSlotFilter
	{
		DirectAndIndirectObjects, DirectObjects, IndirectObjects
	
	} // ObjectSlotFilter

} // FENLEVIA.Karvonite

/*
 * Marks whether an object library is currently open or closed.
 */
namespace FENLEVIA.Karvonite
{
	internal enum ObjectLibraryState
	{
		Closed, Open
	 
	} // ObjectLibraryState

} // FENLEVIA.Karvonite

/*
 * Records whether a snapshot matches its persistent object or not.
 */
namespace FENLEVIA.Karvonite
{
	internal enum PersistentObjectSnapshotState
	{
		MatchPersistentObject, DoesNotMatchPersistentObject
	
	} // PersistentObjectSnapshotState

} // FENLEVIA.Karvonite

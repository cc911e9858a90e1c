namespace FENLEVIA.Karvonite.PersistenceBoundaries
{
	/// <summary>
	/// Specifies the change tracking mode used by a PersistenceBoundary.
	/// </summary>
	/// <seealso cref="PersistenceBoundary"/>
	/// <seealso cref="PersistenceBoundaries.PersistableType"/>
	/// <seealso cref="ObjectSpace.AutoTrack"/>
	public enum ChangeTrackingMode
	{
		/// <summary>
		/// Specifies that automatic and manual change tracking will occur.
		/// </summary>
		Default,
					
		/// <summary>
		/// Specifies that only automatic (and not manual) change tracking will occur.
		/// </summary>
		AutomaticOnly
		

	} // ChangeTrackingMode

} // FENLEVIA.Karvonite.PersistenceBoundaries

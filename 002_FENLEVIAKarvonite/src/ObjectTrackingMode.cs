namespace FENLEVIA.Karvonite
{
	/// <remarks>
	/// <p>The order of these values is used in the NeedObjectTracking
	/// method of the PersistableType class for comparison purpose.</p>
	/// </remarks>
	internal enum ObjectTrackingMode
	{
		/// <summary>
		/// The order is compared, with None &lt; Direct &lt; Indirect, so reordering changes
		/// tracking decisions.
		/// </summary>
		None, Direct, Indirect

	} // ObjectTrackingMode

} // FENLEVIA.Karvonite

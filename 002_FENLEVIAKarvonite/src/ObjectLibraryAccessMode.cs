namespace FENLEVIA.Karvonite
{
	/// <summary>
	/// Defines how an object library will be used.
	/// </summary>
	/// <remarks>
	/// <p class="proc">Use this enumeration with the Open method of the ObjectLibrary class.</p>
	/// </remarks>
	public enum ObjectLibraryAccessMode
	{
		/// <summary>
		/// Specifies that reading from and writing to the object library file will occur, but others cannot open the object file.
		/// </summary>
		ReadWrite = 0,

		/// <summary>
		/// Specifies that reading from the object library file will occur and others can simultaneously open the object file for
		/// reading or writing.
		/// </summary>
		Read,

		/// <summary>
		/// Specifies that reading from the object library file will occur but others cannot open the object file while it is opened.
		/// </summary>
		ExclusiveRead
	} // ObjectLibraryAccessMode

} // FENLEVIA.Karvonite

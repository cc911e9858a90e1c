using System;

namespace FENLEVIA.Karvonite
{
	/// <summary>
	/// Used to initialize ObjectLibraryConnection objectss.
	/// </summary>
	public sealed class ObjectLibraryConnectionSettings
	{
		readonly ObjectLibraryAccessMode accessMode;
		readonly string fileName;

		/// <summary>
		/// Initializes a new instance of the ObjectLibraryConnectionSettings class.
		/// </summary>
		/// <param name="fileName">A string containing the path to the stream file.</param>
		public ObjectLibraryConnectionSettings(string fileName)
			: this(fileName, ObjectLibraryAccessMode.ReadWrite) { }

		/// <summary>
		/// Initializes a new instance of the ObjectLibraryConnectionSettings class.
		/// </summary>
		/// <param name="fileName">A string containing the path to the stream file.</param>
		/// <param name="accessMode">A value of the ObjectLibraryAccessMode enumeration.</param>
		public ObjectLibraryConnectionSettings(string fileName, ObjectLibraryAccessMode accessMode)
			: this(fileName, accessMode, defaultTimeout)
		{
		}

		/// <summary>
		/// Every constructor chain ends in the three-argument constructor, which sets this again.
		/// </summary>
		readonly int timeout = defaultTimeout;
		const int defaultTimeout = 5;

		/// <summary>
		/// Initializes a new instance of the ObjectLibraryConnectionSettings class.
		/// </summary>
		/// <param name="fileName">A string containing the path to the stream file.</param>
		/// <param name="accessMode">A value of the ObjectLibraryAccessMode enumeration.</param>
		/// <param name="timeout">The amount of time in seconds that a thread will attempt to acquire
		///		a lock on the stream's file before throwing a TimeoutException exception.  To wait indefinitely, set this value to 0.</param>
		public ObjectLibraryConnectionSettings(string fileName, ObjectLibraryAccessMode accessMode, int timeout)
		{
			if (fileName == null)
				throw new ArgumentNullException("fileName");

			// Whitespace-only paths are rejected; the stored name is trimmed.
			if (fileName.Trim().Length == 0)
				throw new ArgumentException("The specified path is a zero-length string or contains only white space.",
					"fileName");

			// The accepted range runs from ReadWrite to ExclusiveRead, so both ends of the
			// enumeration must stay put if values are added.
			if ((int)accessMode < (int)ObjectLibraryAccessMode.ReadWrite)
				throw new ArgumentOutOfRangeException("accessMode");

			if ((int)accessMode > (int)ObjectLibraryAccessMode.ExclusiveRead)
				throw new ArgumentOutOfRangeException("accessMode");

			// Zero is allowed and means wait without a limit.
			if (timeout < 0)
				throw new ArgumentOutOfRangeException("timeout", "The value in the timeout parameter is less than zero.");

			this.accessMode = accessMode;
			this.fileName = fileName.Trim();
			this.timeout = timeout;
		}

		/// <summary>
		/// Check whether the access mode is a read-write or read-only.
		/// </summary>
		internal bool CanWrite
		{
			// Every mode other than ReadWrite means read-only.
			get { return this.accessMode == ObjectLibraryAccessMode.ReadWrite; }
		}

		/// <summary>
		/// Gives the value of the <see cref="ObjectLibraryAccessMode"/> 
		/// passed to its <see cref="ObjectLibraryConnectionSettings"/> constructor.
		/// </summary>
		public ObjectLibraryAccessMode AccessMode
		{
			get { return this.accessMode; }
		}

		/// <summary>
		/// Gives the path to the stream files.
		/// </summary>
		public string FileName
		{
			get { return this.fileName; }
		}

		/// <summary>
		/// Gives the amount of time in seconds that the <see cref="FileLockManager"/> 
		/// will attempt to acquire a lock on the stream's file before throwing a 
		/// TimeoutException exception.  
		/// </summary>
		/// <remarks>To wait indefinitely, this value is set to 0.</remarks>
		public int Timeout
		{
			get { return this.timeout; }
		}
	}
}

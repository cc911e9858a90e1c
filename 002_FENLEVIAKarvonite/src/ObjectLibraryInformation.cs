using System;

namespace FENLEVIA.Karvonite
{
	/// <summary>
	/// Provides information about an object library.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Version")]
	public sealed class ObjectLibraryInformation
	{
		private readonly long length;
		/// <summary>
		/// Holds the values copied from the header when the information is created.
		/// </summary>
		private Guid objectLibraryGuid;
		private readonly Guid persistenceModelGuid;
		private readonly string version;

		internal ObjectLibraryInformation(ObjectLibraryHeader header, long length)
		{
			this.objectLibraryGuid = header.ObjectLibraryGuid;
			this.persistenceModelGuid = header.PersistenceModelGuid;
			this.version = header.Version;
			this.length = length;
		}

		/// <summary>
		/// Gets the length in bytes of the object library.
		/// </summary>
		public long Length
		{
			get { return this.length; }
		}

		/// <summary>
		/// Gets the object library guid.
		/// </summary>
		public Guid ObjectLibraryGuid
		{
			get { return this.objectLibraryGuid; }
		}

		/// <summary>
		/// Gets the persistence model guid used to create the object library.
		/// </summary>
		public Guid PersistenceModelGuid
		{
			get { return this.persistenceModelGuid; }
		}

		/// <summary>
		/// Gets the object library version.
		/// </summary>
		public string Version
		{
			get { return this.version; }
		}
	}
}

/*
 * An exception type with no members of its own, passing an optional message and inner exception to
 * Exception, and supporting serialization.
 */
using System;
using System.Runtime.Serialization;

namespace FENLEVIA.Karvonite
{
	[Serializable]
	public class ObjectSnapshotException : Exception, ISerializable
	{
		public ObjectSnapshotException()
		{
		}

		public ObjectSnapshotException(string message) : base(message)
		{
		}

		public ObjectSnapshotException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Needed with [Serializable] so deserialization can rebuild the exception from the stored
		/// SerializationInfo.
		/// </summary>
		protected ObjectSnapshotException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}

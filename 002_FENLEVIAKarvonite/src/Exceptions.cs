/*
 * Defines two exception types for the library's object serialization errors. Each derives directly
 * from Exception rather than from the other, so a handler catching one does not catch the other.
 * Both offer the standard constructor set, including the protected serialization constructor.
 */
using System;
using System.Runtime.Serialization;

namespace FENLEVIA.Karvonite
{
    /// <summary>
    /// Represents Karvonite object serialization/deserialization errors.
    /// </summary>
    [Serializable]
    public class ObjectLibraryException : Exception, ISerializable
    {
        public ObjectLibraryException() : base()
        {
        }

        public ObjectLibraryException(string message) : base(message)
        {
        }

        public ObjectLibraryException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Rebuilds an instance from serialized data. The base class restores the message and inner
        /// exception, since no extra fields are added here.
        /// </summary>
        protected ObjectLibraryException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// The exception that is thrown when an error occurs while deserializing Karvonite objects.
    /// </summary>
    [Serializable]
    public class ObjectDeserializationException : Exception, ISerializable
    {
        public ObjectDeserializationException() : base()
        {
        }

        public ObjectDeserializationException(string message) : base(message)
        {
        }

        public ObjectDeserializationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Serialization constructor. Without it, the formatter could not recreate this type when
        /// deserializing a thrown instance.
        /// </summary>
        protected ObjectDeserializationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}

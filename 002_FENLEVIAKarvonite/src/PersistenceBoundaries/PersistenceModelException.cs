using System;
using System.Runtime.Serialization;

namespace FENLEVIA.Karvonite.PersistenceBoundaries
{
    /// <summary>
    /// Represents the exception that is thrown when a persistence model has errors.
    /// </summary>
    [Serializable]
    public class PersistenceModelException : Exception, ISerializable
    {
        ///<summary>
        /// Constructs a new instance.
        /// </summary>
        public PersistenceModelException()
        {
        }

        ///<summary>
        /// Constructs a new instance.
        ///</summary>
        ///<param name="message">The message the exception should show.</param>
        public PersistenceModelException(string message)
            : base(message)
        {
        }

        ///<summary>
        /// Constructs a new instance.
        ///</summary>
        ///<param name="message">The message the exception should show.</param>
        ///<param name="innerException">The original exception.</param>
        public PersistenceModelException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        ///<summary>
        /// Constructs a PersistenceModelException.
        ///</summary>
        protected PersistenceModelException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}

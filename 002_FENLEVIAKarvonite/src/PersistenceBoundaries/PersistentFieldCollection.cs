using System.Collections.Generic;

namespace FENLEVIA.Karvonite.PersistenceBoundaries
{
    /// <summary>
    /// Represents a collection of persistent fields.
    /// </summary>
    public sealed class PersistentFieldCollection : PersistenceModelMemberCollection<PersistentField>
    {
        /// <summary>
        /// Wraps the given list directly as the declared fields of a persistent type.
        /// </summary>
        internal PersistentFieldCollection(IList<PersistentField> list)
            : base(list)
        {
        }
    }
}

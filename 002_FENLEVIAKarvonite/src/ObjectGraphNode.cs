using FENLEVIA.Karvonite.PersistenceBoundaries;

namespace FENLEVIA.Karvonite
{
	/// <summary>
	/// One instance found by an <see cref="ObjectGraph"/>, with its persistent class and the
	/// instance it was first reached from (null for the root).
	/// </summary>
	internal sealed class ObjectGraphNode
	{
		private readonly object instance;
		private readonly PersistentClass persistentClass;
		private readonly object parent;

		internal ObjectGraphNode(object instance, PersistentClass persistentClass, object parent)
		{
			this.instance = instance;
			this.persistentClass = persistentClass;
			this.parent = parent;
		}

		internal object Instance
		{
			get { return this.instance; }
		}

		internal PersistentClass PersistentClass
		{
			get { return this.persistentClass; }
		}

		internal object Parent
		{
			get { return this.parent; }
		}
	}
}

using System;

namespace FENLEVIA.Karvonite
{
	/// <summary>
	/// Provides data for events that are related to an object graph node.
	/// </summary>
	public class ObjectEventArgs : EventArgs
	{
		private readonly object instance;

		/// <summary>
		/// Initializes a new instance of the ObjectEventArgs class.
		/// </summary>
		/// <param name="instance">The object instance related to the event.</param>
		/// <exception cref="ArgumentNullException"><paramref name="instance"/> is null.</exception>
		public ObjectEventArgs(object instance)
		{
			if (instance == null)
			{
				throw new ArgumentNullException("instance");
			}
			this.instance = instance;
		}

		/// <summary>
		/// Gets the object instance related to the event.
		/// </summary>
		public object Instance
		{
			get { return this.instance; }
		}
	}
}

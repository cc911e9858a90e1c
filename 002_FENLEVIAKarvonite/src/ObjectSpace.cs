using System;
using System.Collections.Generic;
using System.IO;
using FENLEVIA.Karvonite.PersistenceBoundaries;

namespace FENLEVIA.Karvonite
{
	/// <summary>
	/// Stores and reads the objects of one object library, as its persistence model file
	/// describes them.
	/// </summary>
	public sealed class ObjectSpace
	{
		private readonly PersistenceModel persistenceModel;
		private readonly ObjectLibrary objectLibrary;
		private readonly SlotProcessor slotProcessor;
		private ObjectSpaceState state;

		/// <summary>
		/// Loads the persistence model and opens the object library, creating it first when
		/// <paramref name="createObjectLibrary"/> is <b>true</b>.
		/// </summary>
		public ObjectSpace(string persistenceModelFileName, ObjectLibraryConnectionSettings connectionSettings, bool createObjectLibrary)
		{
			using (FileStream stream = File.OpenRead(persistenceModelFileName))
				this.persistenceModel = new PersistenceModel(stream);

			this.objectLibrary = new ObjectLibraryImpl(connectionSettings);
			if (createObjectLibrary)
				this.objectLibrary.Create(false, this.persistenceModel.Guid, Guid.NewGuid(), 0);

			this.slotProcessor = new SlotProcessor(this.persistenceModel, this.objectLibrary);
			this.slotProcessor.Open();
		}

		private void AddGraph(object instance)
		{
			foreach (ObjectGraphNode node in new ObjectGraph(this.persistenceModel, instance).Nodes)
			{
				if (this.slotProcessor.GetSlot(node.Instance) == null)
					this.slotProcessor.AddSlot(new ObjectSlot(this.slotProcessor, this.objectLibrary.GetNewIdentity(),
						node.PersistentClass.Id, ObjectTrackingMode.Indirect, node.Instance));
			}
		}

		private void CheckOpen()
		{
			if (this.state == ObjectSpaceState.Closed)
				throw new InvalidOperationException("Object space is closed.");
		}

		private List<ObjectSlot> GetChangedSlots()
		{
			List<ObjectSlot> result = new List<ObjectSlot>();

			foreach (ObjectSlot slot in this.slotProcessor.GetSlots(ObjectSlotFilter.DirectAndIndirectObjects))
			{
				if (slot.GetState() != ObjectState.Unchanged)
					result.Add(slot);
			}

			return result;
		}

		/// <summary>
		/// Saves the new, modified and deleted objects. Objects that the changed ones reach
		/// and that are not in the object space yet are added first.
		/// </summary>
		public void AcceptChanges()
		{
			this.CheckOpen();

			foreach (ObjectSlot slot in this.GetChangedSlots())
			{
				if (!slot.IsDeleted)
					this.AddGraph(slot.Instance);
			}

			List<ObjectSlot> changedSlots = this.GetChangedSlots();
			this.objectLibrary.AcceptChanges(this.slotProcessor.GetSlots(ObjectSlotFilter.DirectAndIndirectObjects), changedSlots, null);

			foreach (ObjectSlot slot in changedSlots)
				slot.AcceptChanges();
		}

		/// <summary>
		/// Adds an object and every object it reaches; the next AcceptChanges stores them.
		/// </summary>
		public void Add(object instance)
		{
			this.CheckOpen();

			if (instance == null)
				throw new ArgumentNullException("instance");

			int classId;
			this.persistenceModel.CheckPersistentClass(instance.GetType(), out classId);

			this.AddGraph(instance);
			this.slotProcessor.GetSlot(instance).SetTrackingMode(ObjectTrackingMode.Direct);
		}

		/// <summary>
		/// Closes the object library; unsaved changes are lost.
		/// </summary>
		public void Close()
		{
			if (this.state == ObjectSpaceState.Open)
			{
				this.slotProcessor.Close();
				this.state = ObjectSpaceState.Closed;
			}
		}

		/// <summary>
		/// Marks an object as deleted; the next AcceptChanges removes it from the library.
		/// </summary>
		public void Delete(object instance)
		{
			this.CheckOpen();

			ObjectSlot slot = this.slotProcessor.GetSlot(instance);
			if (slot == null)
				throw new InvalidOperationException("The object is not in the object space.");

			slot.Delete();
		}

		/// <summary>
		/// Gives the information of the object library: its guid, the guid of the persistence
		/// model it was created with, its version and its length.
		/// </summary>
		public ObjectLibraryInformation GetObjectLibraryInformation()
		{
			this.CheckOpen();

			return this.objectLibrary.GetInformation();
		}

		/// <summary>
		/// Gives the objects of the specified type, and of types derived from it, that are not
		/// deleted; stored objects are read as they are asked for.
		/// </summary>
		public IList<T> GetObjects<T>()
		{
			this.CheckOpen();

			List<T> result = new List<T>();

			foreach (ObjectSlot slot in this.slotProcessor.GetSlots(ObjectSlotFilter.DirectAndIndirectObjects))
			{
				if (!slot.IsDeleted && typeof(T).IsAssignableFrom(slot.PersistentClass.PersistableType))
					result.Add((T)slot.Instance);
			}

			return result;
		}

		/// <summary>
		/// Gives the state of an object; an object not in the object space is Untracked.
		/// </summary>
		public ObjectState GetObjectState(object instance)
		{
			this.CheckOpen();

			ObjectSlot slot = this.slotProcessor.GetSlot(instance);
			return slot == null ? ObjectState.Untracked : slot.GetState();
		}

		/// <summary>
		/// Gets the persistence model loaded from the persistence model file.
		/// </summary>
		public PersistenceModel PersistenceModel
		{
			get { return this.persistenceModel; }
		}

		/// <summary>
		/// Gets the state of the object space.
		/// </summary>
		public ObjectSpaceState State
		{
			get { return this.state; }
		}
	}
}

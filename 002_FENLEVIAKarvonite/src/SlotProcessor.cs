using System.Collections.Generic;
using System.Runtime.CompilerServices;
using FENLEVIA.Karvonite.PersistenceBoundaries;

namespace FENLEVIA.Karvonite
{
	/// <summary>
	/// Holds the object slots of one open object library, by identity and, for the loaded ones,
	/// by instance reference.
	/// </summary>
	internal sealed class SlotProcessor
	{
		private readonly PersistenceModel persistenceModel;
		private readonly ObjectLibrary objectLibrary;
		private readonly Dictionary<int, ObjectSlot> slots = new Dictionary<int, ObjectSlot>();
		private readonly Dictionary<object, ObjectSlot> trackedSlots = new Dictionary<object, ObjectSlot>(new ReferenceComparer());
		private SlotProcessorState state;

		internal SlotProcessor(PersistenceModel persistenceModel, ObjectLibrary objectLibrary)
		{
			this.persistenceModel = persistenceModel;
			this.objectLibrary = objectLibrary;
		}

		/// <summary>
		/// Opens the library and registers the slots of its index.
		/// </summary>
		internal void Open()
		{
			foreach (ObjectSlot slot in this.objectLibrary.Open(this))
				this.slots.Add(slot.Identity, slot);

			this.state = SlotProcessorState.Open;
		}

		internal void Close()
		{
			this.objectLibrary.Close();
			this.slots.Clear();
			this.trackedSlots.Clear();
			this.state = SlotProcessorState.Closed;
		}

		/// <summary>
		/// Registers a slot made for a new object.
		/// </summary>
		internal void AddSlot(ObjectSlot slot)
		{
			this.slots.Add(slot.Identity, slot);
		}

		internal void DeserializeObject(ObjectSlot slot)
		{
			this.objectLibrary.DeserializeObject(slot);
		}

		/// <summary>
		/// Stops tracking a slot's object; the slot leaves the processor (a deleted object after
		/// its deletion was saved).
		/// </summary>
		internal void EndTracking(ObjectSlot slot)
		{
			this.trackedSlots.Remove(slot.Instance);
			this.slots.Remove(slot.Identity);
		}

		internal ObjectSlot GetSlot(int identity)
		{
			ObjectSlot slot;
			this.slots.TryGetValue(identity, out slot);
			return slot;
		}

		/// <summary>
		/// Finds the slot of a loaded object by reference, not by Equals.
		/// </summary>
		internal ObjectSlot GetSlot(object instance)
		{
			ObjectSlot slot;
			this.trackedSlots.TryGetValue(instance, out slot);
			return slot;
		}

		internal List<ObjectSlot> GetSlots(ObjectSlotFilter filter)
		{
			List<ObjectSlot> result = new List<ObjectSlot>();

			foreach (ObjectSlot slot in this.slots.Values)
			{
				if (filter == ObjectSlotFilter.DirectAndIndirectObjects
					|| (filter == ObjectSlotFilter.DirectObjects && slot.TrackingMode == ObjectTrackingMode.Direct)
					|| (filter == ObjectSlotFilter.IndirectObjects && slot.TrackingMode == ObjectTrackingMode.Indirect))
					result.Add(slot);
			}

			return result;
		}

		internal void StartTracking(ObjectSlot slot)
		{
			this.trackedSlots[slot.Instance] = slot;
		}

		internal PersistenceModel PersistenceModel
		{
			get { return this.persistenceModel; }
		}

		internal bool ShouldTrackObjects
		{
			get { return this.state == SlotProcessorState.Open; }
		}

		private sealed class ReferenceComparer : IEqualityComparer<object>
		{
			bool IEqualityComparer<object>.Equals(object x, object y)
			{
				return ReferenceEquals(x, y);
			}

			int IEqualityComparer<object>.GetHashCode(object obj)
			{
				return RuntimeHelpers.GetHashCode(obj);
			}
		}
	}
}

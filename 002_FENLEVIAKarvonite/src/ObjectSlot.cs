/*
 * Tracks one stored object: its identity, class id, storage position, length and capacity,
 * version, change state and its lazily loaded instance. The header constructor rebuilds a slot as
 * Unchanged with no instance, and the other constructor wraps a new instance as New and starts
 * tracking at once. EnsureObject loads the instance on first access by creating it, having the
 * SlotProcessor fill it, then starting tracking. Changes are caught either by PropertyChanged
 * events or by comparing a snapshot in GetState, and AcceptChanges resets that baseline or, for a
 * deleted slot, releases it.
 */
using System;
using System.ComponentModel;
using FENLEVIA.Karvonite.PersistenceBoundaries;

namespace FENLEVIA.Karvonite
{
	internal sealed class ObjectSlot : IEquatable<ObjectSlot>
	{
		private long capacity;
		private readonly int classId;
		/// <summary>
		/// Set only while Delete runs, so a nested call to Delete during that time does nothing.
		/// </summary>
		private bool deleting;
		private int identity;
		private long length;
		private object instance; // null if object is not loaded yet.
		private PersistentClass persistentClass;
		private SlotProcessor slotProcessor;
		/// <summary>
		/// Baseline member values for classes not tracked through PropertyChanged; it stays null
		/// for New objects until AcceptChanges.
		/// </summary>
		private PersistentObjectSnapshot snapshot;
		private ObjectState state;
		private ObjectTrackingMode trackingMode;
		/// <summary>
		/// Stays -1 for a slot built around a new instance until UpdateChunkData gives it a
		/// position.
		/// </summary>
		private long position = -1;
		/// <summary>
		/// EnsureModified raises it by one each time the state goes from Unchanged to Modified.
		/// </summary>
		private int version = 1;

		internal ObjectSlot(SlotProcessor slotProcessor, ObjectSlotHeader objectHeader, long position, long length, long capacity)
		{
			this.slotProcessor = slotProcessor;
			this.identity = objectHeader.ObjectIdentity;
			this.classId = objectHeader.ClassId;
			this.trackingMode = objectHeader.TrackingMode;
			this.version = objectHeader.Version;
			this.position = position;
			this.length = length;
			this.capacity = capacity;
			this.state = ObjectState.Unchanged;

			this.Initialize(slotProcessor);
		}

		/// <summary>
		/// Initialize must run before StartTracking, which reads persistentClass.
		/// </summary>
		internal ObjectSlot(SlotProcessor slotProcessor, int identity, int classId, ObjectTrackingMode trackingMode, object instance)
		{
			this.identity = identity;
			this.classId = classId;
			this.trackingMode = trackingMode;
			this.instance = instance;
			this.state = ObjectState.New;

			this.Initialize(slotProcessor);
			this.StartTracking();
		}

		/// <summary>
		/// Slots are equal when their identities match, whatever instance they hold.
		/// </summary>
		public bool Equals(ObjectSlot other)
		{
			if (other == null)
			{
				return false;
			}
			return other.Identity == this.Identity;
		}

		/// <summary>
		/// Does nothing if no instance was loaded. It unsubscribes under the same condition
		/// StartTracking used to subscribe. Clearing slotProcessor makes IsReleased true, so
		/// EnsureObject will not load the instance again.
		/// </summary>
		private void EndTracking()
		{
			if (this.instance != null)
			{
				this.slotProcessor.EndTracking(this);
				if (this.persistentClass.SupportsManualChangeTracking && this.persistentClass.ChangeTrackingMode == ChangeTrackingMode.Default)
				{
					INotifyPropertyChanged notifyPropertyChanged = this.instance as INotifyPropertyChanged;
					if (notifyPropertyChanged != null)
					{
						notifyPropertyChanged.PropertyChanged -= new PropertyChangedEventHandler(this.PropertyChangedHandler);
					}
				}
				this.slotProcessor = null;
				this.snapshot = null;
				this.instance = null;
			}
		}

		/// <summary>
		/// Example: version 3 and Unchanged becomes Modified with version 4, and later changes
		/// leave it at 4 until AcceptChanges. New and Deleted states are left as they are.
		/// </summary>
		private void EnsureModified()
		{
			if (this.state == ObjectState.Unchanged)
			{
				this.state = ObjectState.Modified;
				this.version++;
			}
		}

		/// <summary>
		/// Throws when the class id is not in the persistence model, so a slot always has a class
		/// after construction.
		/// </summary>
		private void Initialize(SlotProcessor slotProcessor)
		{
			this.slotProcessor = slotProcessor;
			this.persistentClass = slotProcessor.PersistenceModel.Classes.Find(this.ClassId);
			if (this.persistentClass == null)
			{
				throw new InvalidOperationException("Class not found in persistence model.");
			}
		}

		/// <summary>
		/// Once the slot is Deleted, property changes no longer affect its state.
		/// </summary>
		private void PropertyChangedHandler(object sender, PropertyChangedEventArgs e)
		{
			if (!this.IsDeleted)
			{
				this.EnsureModified();
			}
		}

		/// <summary>
		/// Does nothing when the processor is not tracking objects. Classes that implement
		/// INotifyPropertyChanged and use the Default mode are tracked by event. Other classes get
		/// a snapshot, except New objects, which have no stored baseline to compare with.
		/// </summary>
		private void StartTracking()
		{
			if (this.slotProcessor.ShouldTrackObjects)
			{
				if (this.persistentClass.SupportsManualChangeTracking && this.persistentClass.ChangeTrackingMode == ChangeTrackingMode.Default)
				{
					INotifyPropertyChanged notifyPropertyChanged = this.instance as INotifyPropertyChanged;
					notifyPropertyChanged.PropertyChanged += new PropertyChangedEventHandler(this.PropertyChangedHandler);
				}
				else if (this.state != ObjectState.New)
				{
					this.snapshot = new PersistentObjectSnapshot(this.slotProcessor, this.persistentClass, this.instance);
				}
				this.slotProcessor.StartTracking(this);
			}
		}

		/// <summary>
		/// Only snapshot-tracked classes need a fresh baseline. Event-tracked ones are reset just
		/// by returning to Unchanged.
		/// </summary>
		internal void AcceptChanges()
		{
			if (!this.IsDeleted)
			{
				if (!this.persistentClass.SupportsManualChangeTracking
					|| this.persistentClass.ChangeTrackingMode == ChangeTrackingMode.AutomaticOnly)
				{
					this.snapshot = new PersistentObjectSnapshot(this.slotProcessor, this.persistentClass, this.instance);
				}
				this.state = ObjectState.Unchanged;
			}
			else
			{
				this.EndTracking();
			}
		}

		internal long Capacity
		{
			get { return this.capacity; }
		}

		internal int ClassId
		{
			get { return this.classId; }
		}

		/// <summary>
		/// Only marks the slot Deleted. Tracking ends later, in AcceptChanges.
		/// </summary>
		internal void Delete()
		{
			if (!this.deleting && !this.IsDeleted)
			{
				this.deleting = true;
				try
				{
					this.state = ObjectState.Deleted;
				}
				finally
				{
					this.deleting = false;
				}
			}
		}

		internal void EnsureObject()
		{
			if (!this.IsReleased)
			{
				if (this.instance == null)
				{
					this.instance = this.PersistentClass.CreateInstance();
					this.slotProcessor.DeserializeObject(this);
					this.StartTracking();
				}
			}
		}

		/// <summary>
		/// Snapshot comparison happens here, on demand, and only for a loaded, tracked, Unchanged,
		/// snapshot-tracked object. A mismatch moves it to Modified, so later calls skip the
		/// comparison.
		/// </summary>
		internal ObjectState GetState()
		{
			if (this.HasObject && this.slotProcessor.ShouldTrackObjects)
			{
				if (this.state == ObjectState.Unchanged)
				{
					if (!this.persistentClass.SupportsManualChangeTracking || this.persistentClass.ChangeTrackingMode == ChangeTrackingMode.AutomaticOnly)
					{
						if (this.snapshot.GetState() == PersistentObjectSnapshotState.DoesNotMatchPersistentObject)
						{
							this.EnsureModified();
						}
					}
				}
			}
			return this.state;
		}

		internal bool HasObject
		{
			get { return this.instance != null; }
		}

		internal int Identity
		{
			get { return this.identity; }
		}

		/// <summary>
		/// Reading this may create and deserialize the object.
		/// </summary>
		internal object Instance
		{
			get
			{
				this.EnsureObject();
				return this.instance;
			}
		}

		internal bool IsDeleted
		{
			get { return (this.state == ObjectState.Deleted); }
		}

		internal bool IsReleased
		{
			get { return this.slotProcessor == null; }
		}

		internal long Length
		{
			get { return this.length; }
		}

		internal PersistentClass PersistentClass
		{
			get { return this.persistentClass; }
		}

		internal long Position
		{
			get { return this.position; }
		}

		internal void SetTrackingMode(ObjectTrackingMode trackingMode)
		{
			this.trackingMode = trackingMode;
		}

		internal SlotProcessor SlotProcessor
		{
			get { return this.slotProcessor; }
		}

		internal ObjectTrackingMode TrackingMode
		{
			get { return this.trackingMode; }
		}

		/// <summary>
		/// Replaces the storage location values.
		/// </summary>
		internal void UpdateChunkData(long position, long length, long capacity)
		{
			this.position = position;
			this.length = length;
			this.capacity = capacity;
		}

		internal int Version
		{
			get { return version; }
		}

		public override bool Equals(object obj)
		{
			ObjectSlot objectSlot = obj as ObjectSlot;
			if (objectSlot == null)
			{
				return false;
			}
			return objectSlot.Identity == this.Identity;
		}

		/// <summary>
		/// Matches Equals, which compares identities only.
		/// </summary>
		public override int GetHashCode()
		{
			return identity;
		}
	}
}

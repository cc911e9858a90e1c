/*
 * Defines the open/close lifecycle and save-transaction protocol for an object library, and leaves
 * the storage work to subclasses through the abstract Core members. Each operation checks the
 * state kept in the state field, calls its Core counterpart and, for most operations, wraps a
 * failure in an ObjectLibraryException. Open moves the state to Open and Close moves it back, so
 * Create and Delete work only on a closed library, while reads, identities and AcceptChanges need
 * an open one. AcceptChanges runs UpdateCore between BeginTransaction and either EndTransaction or
 * CancelTransaction, and transactionStarted refuses a second transaction while one runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace FENLEVIA.Karvonite
{
	/// <summary>
	/// Provides a base implementation for object library.
	/// </summary>
	internal abstract class ObjectLibrary
	{
		// Fields
        private readonly ObjectLibraryConnectionSettings connectionSettings;
		/// <summary>
		/// Changed only by Open and Close; every guarded member compares against it through the
		/// State property.
		/// </summary>
		private ObjectLibraryState state;
		/// <summary>
		/// Cleared by both EndTransaction and CancelTransaction before their Core call, so it is
		/// reset even if that call throws.
		/// </summary>
		private bool transactionStarted;

		/// <summary>
		/// <para> Initializes a new instance of the <see cref="ObjectLibrary" /> class.</para>
		/// </summary>
		/// <param name="connectionSettings">An <see cref="ObjectLibraryConnectionSettings" /> object that represents the connection settings to use.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="connectionSettings" /> is <b>null</b>.</exception>
		protected ObjectLibrary(ObjectLibraryConnectionSettings connectionSettings)
		{
			if (connectionSettings == null)
				throw new ArgumentNullException("connectionSettings");

			this.connectionSettings = connectionSettings;
		}


        protected abstract void BeginTransactionCore(IEnumerable<ObjectSlot> slots, IList<ObjectSlot> changedSlots);
        void BeginTransaction(IEnumerable<ObjectSlot> slots, IList<ObjectSlot> changedSlots)
        {
            if (TransactionStarted)
                throw new InvalidOperationException("Parallel transactions are not supported.");

            // The flag is raised only after the subclass has begun successfully, so a throwing
            // BeginTransactionCore does not block later attempts.
            BeginTransactionCore(slots, changedSlots);
            this.transactionStarted = true;
        }
        protected abstract void CancelTransactionCore();
        void CancelTransaction()
        {
            this.transactionStarted = false;
            this.CancelTransactionCore();
        }
        protected abstract void CloseCore();

        void CheckClosed()
        {
            if (this.State != ObjectLibraryState.Closed)
                throw new InvalidOperationException("Object library is open.");
        }
        void CheckOpen()
        {
            if (this.State != ObjectLibraryState.Open)
                throw new InvalidOperationException("Object library is closed.");
        }
        void CheckReadWriteAccessMode()
        {
            if (this.connectionSettings.AccessMode != ObjectLibraryAccessMode.ReadWrite)
                throw new InvalidOperationException("Object library is read-only.");
        }
        protected abstract void CreateCore(Guid persistenceModelGuid, Guid objectLibraryGuid, int idGenerator);
        protected abstract void DeleteCore();
        protected abstract void DeserializeObjectCore(ObjectSlot slot);
        protected abstract void EndTransactionCore(IEnumerable<ObjectSlot> slots, IList<ObjectSlot> changedSlots);
        void EndTransaction(IEnumerable<ObjectSlot> slots, IList<ObjectSlot> changedSlots)
        {
            this.transactionStarted = false;
            this.EndTransactionCore(slots, changedSlots);
        }
        protected abstract bool ExistsCore();
        protected abstract ObjectLibraryInformation GetInformationCore();
        protected abstract int GetLastUsedIdentityCore();
        protected abstract int GetNewIdentityCore();
        protected abstract Guid GuidCore { get; }
        protected abstract IList<ObjectSlot> OpenCore(SlotProcessor slotProcessor);
        protected abstract Guid PersistenceModelGuidCore { get; }
        bool TransactionStarted
        {
            get { return this.transactionStarted; }
        }
        protected abstract void UpdateCore(IList<ObjectSlot> changedSlots, Action<int> onProgress);


		/// <summary>
		/// Requires an open library with read-write access; an empty changedSlots list returns
		/// after these checks without touching storage. BeginTransaction sits outside the try, so
		/// if it throws, neither EndTransaction nor CancelTransaction runs.
		/// </summary>
		internal void AcceptChanges(IEnumerable<ObjectSlot> slots, IList<ObjectSlot> changedSlots, Action<int> onProgress)
		{
			this.CheckOpen();

			// Check if read-write access allowed
			this.CheckReadWriteAccessMode();

			if (changedSlots.Count > 0)
			{
				bool mustRollback = false;

				// Begin disk transaction
				this.BeginTransaction(slots, changedSlots);

				// Any exception from UpdateCore sets mustRollback and is rethrown, so the finally
				// block cancels instead of committing; the caller still receives the original
				// exception unless CancelTransaction itself throws.
				try
				{
					this.UpdateCore(changedSlots, onProgress);
				}
				catch
				{
					// Mark for rollback
					mustRollback = true;
					throw;
				}
				finally
				{
					// Commit or rollback disk transaction
					if (mustRollback)
					{
						// Roll back disk transaction
						this.CancelTransaction();
					}
					else
					{
						// Reached only when UpdateCore completed; an exception from EndTransaction
						// propagates as it is, without taking the cancel path.
						EndTransaction(slots, changedSlots);
					}
				}
			}
		}

		internal void Close()
		{
			// Closing a library that is not open does nothing, so Close can be called repeatedly,
			// including from the failure path of Open.
			if (this.State == ObjectLibraryState.Open)
			{
				this.CloseCore();
				this.state = ObjectLibraryState.Closed;
			}
		}
		internal ObjectLibraryConnectionSettings ConnectionSettings
		{
			get
			{
				return this.connectionSettings;
			}
		}
		internal void Create(bool overwrite, Guid persistenceModelGuid, Guid objectLibraryGuid, int idGenerator)
		{
			// The state check is outside the try, so a wrong state surfaces as
			// InvalidOperationException instead of being wrapped.
			this.CheckClosed();

			try
			{
				// With overwrite false an existing library is refused; that refusal is caught
				// below and rethrown inside the outer create-failed exception.
				if (!overwrite && Exists())
					throw new ObjectLibraryException("Object library file already exists.");

				this.CreateCore(persistenceModelGuid, objectLibraryGuid, idGenerator);
			}
			catch (Exception ex)
			{
				throw new ObjectLibraryException("Attempt to create the object library failed.", ex);
			}
		}
		internal void Delete()
		{
			this.CheckClosed();

			try
			{
				this.DeleteCore();
			}
			catch (Exception ex)
			{
				throw new ObjectLibraryException("Attempt to delete the object library failed.", ex);
			}
		}
		internal void DeserializeObject(ObjectSlot slot)
		{
			this.CheckOpen();

			// Only TargetInvocationException is translated; any other exception from
			// DeserializeObjectCore propagates unchanged.
			try
			{
				this.DeserializeObjectCore(slot);
			}
			catch (TargetInvocationException ex)
			{
				// The message carries the persisted type's full name, the slot identity and the
				// inner cause, and the inner exception becomes the cause of the new one, dropping
				// the reflection wrapper.
				string message = string.Format(
					 CultureInfo.CurrentCulture,
					 "Attempt to deserialize an object failed.\nObject Type={0}, Object Identity={1}, Cause={2}",
					 slot.PersistentClass.PersistableType.FullName,
					 slot.Identity,
					 ex.InnerException.Message
					);

				throw new ObjectDeserializationException(message, ex.InnerException);
			}
		}
		internal bool Exists()
		{
			try
			{
				return this.ExistsCore();
			}
			catch (Exception ex)
			{
				throw new ObjectLibraryException("Attempt to check if the object library exists failed.", ex);
			}
		}
		internal int GetLastUsedIdentity()
		{
			this.CheckOpen();

			// Unlike most operations here, identity calls are not wrapped, so subclass exceptions
			// reach the caller directly.
			return this.GetLastUsedIdentityCore();
		}
		internal ObjectLibraryInformation GetInformation()
		{
			this.CheckOpen();

			try
			{
				return this.GetInformationCore();
			}
			catch (Exception ex)
			{
				throw new ObjectLibraryException("Attempt to retrieve object library information failed.", ex);
			}
		}
		internal int GetNewIdentity()
		{
			this.CheckOpen();

			return this.GetNewIdentityCore();
		}
		internal Guid Guid
		{
			get
			{
				this.CheckOpen();

				return this.GuidCore;
			}
		}
		internal IList<ObjectSlot> Open(SlotProcessor slotProcessor)
		{
			this.CheckClosed();

			try
			{
				// State is set to Open before validation because PersistenceModelGuid calls
				// CheckOpen; the stored model GUID must equal the GUID of the slot processor's
				// model.
				IList<ObjectSlot> result = this.OpenCore(slotProcessor);

				// Set state to open
				this.state = ObjectLibraryState.Open;

				// Validate object library
				if (this.PersistenceModelGuid != slotProcessor.PersistenceModel.Guid)
					throw new ObjectLibraryException("The object library GUID does not match with the persistence model GUID.");

				return result;
			}
			catch (Exception ex)
			{
				// If OpenCore itself threw, the state is not yet Open and Close does nothing; if
				// validation failed, Close calls CloseCore and resets the state to Closed before
				// the wrapped exception is thrown.
				Close();
				throw new ObjectLibraryException("Attempt to open the object library failed.", ex);
			}
		}
		internal Guid PersistenceModelGuid
		{
			get
			{
				this.CheckOpen();

				return this.PersistenceModelGuidCore;
			}
		}
		internal ObjectLibraryState State
		{
			get
			{
				return this.state;
			}
		}
	}
}

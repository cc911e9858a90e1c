/*
 * Stores an object library in one file: a fixed-size header at offset 0, object chunks after it,
 * and an XML index at the offset recorded in the header. Opening reads the header, recovers an
 * interrupted save, then parses the index into ObjectSlot instances. A save runs in three steps
 * driven by the base class: BeginTransactionCore copies the header, index and chunks about to be
 * overwritten into a side file and marks the header; UpdateCore rewrites or appends chunks;
 * EndTransactionCore appends a new index, clears the mark and deletes the side file. A mark found
 * on a later open makes RollbackTransaction restore the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Xml;


namespace FENLEVIA.Karvonite
{
	/// <summary>
	/// Implements writing and reading of an on file object library.
	/// </summary>
	internal sealed class ObjectLibraryImpl : ObjectLibrary
	{
		// Fields
        private const string HeaderAttribute = "h";
        /// <summary>
        /// These attribute names, with HeaderAttribute, are written for each index entry by
        /// WriteIndexEntry and read back by GetObjectSlots, so changing any of them makes existing
        /// files unreadable.
        /// </summary>
        private const string LengthAttribute = "l";
        private const string PositionAttribute = "p";
        private const string CapacityAttribute = "c";
        private const int FileStreamBufferSize = 65536;
        private const string TransactionExtension = "transaction";

		/// <summary>
		/// Null while closed; this in-memory copy receives identity, index position and
		/// transaction-mark changes before being written back to offset 0.
		/// </summary>
		private ObjectLibraryHeader header;
		private FileStream mainStream;
		/// <summary>
		/// GUID of the save in progress, also written into the header between begin and end;
		/// Guid.Empty outside a save.
		/// </summary>
		private Guid transactionGuid;

		internal ObjectLibraryImpl(ObjectLibraryConnectionSettings connectionSettings) : base(connectionSettings) {}

		/// <summary>
		/// The side file sits next to the library as FileName plus ".transaction", for example
		/// lib.dat gives lib.dat.transaction; every transaction step and OpenCore use this one
		/// path.
		/// </summary>
		string TransactionFileName
		{
			get
			{
				return this.ConnectionSettings.FileName + "." + TransactionExtension;
			}
		}
		void CloseLibrary()
		{
			if (this.mainStream != null)
				this.mainStream.Close();

			this.header = null;
		}
		/// <summary>
		/// Must run before BeginTransactionCore truncates the file, because it copies the index
		/// from header.IndexPosition to the end of the current file.
		/// </summary>
		private Guid CreateTransactionFile(IList<ObjectSlot> changedSlots)
		{
			Guid guid = Guid.NewGuid();
			FileStream output = new FileStream(this.TransactionFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.None, FileStreamBufferSize);

			using (XmlWriter w = XmlManager.CreateWriter(output, true))
			{
				w.WriteStartElement("Transaction");
				w.WriteAttributeString("Guid", XmlConvert.ToString(guid));
				// The old index position is kept so rollback can cut away everything appended
				// after it.
				w.WriteAttributeString("LibraryIndexPosition", XmlConvert.ToString(this.header.IndexPosition));

				w.WriteStartElement("LibraryHeader");
				// The header is captured before BeginTransactionCore writes the new transaction
				// GUID into it.
				using (MemoryStream input = new MemoryStream(ObjectLibraryHeader.Capacity))
				{
					this.header.Write(input);
					w.WriteAttributeString("Content", Convert.ToBase64String(input.ToArray()));
				}
				w.WriteEndElement();

				w.WriteStartElement("LibraryIndex");
				using (MemoryStream mstream = new MemoryStream())
				{
					this.mainStream.Position = this.header.IndexPosition;
					StreamManager.CopyStream(this.mainStream, mstream);
					w.WriteAttributeString("Content", Convert.ToBase64String(mstream.ToArray()));
				}
				w.WriteEndElement();

				w.WriteStartElement("Chunks");
				for (int r = 0; r < changedSlots.Count; r++)
				{
					ObjectSlot slot = changedSlots[r];

					// Only existing chunks that are rewritten are saved: slots with a non-negative
					// position in Modified state, copying slot.Length bytes from their position.
					// Chunks appended during the save need no copy, because rollback truncates
					// them away.
					if (slot.Position >= 0 && slot.GetState() == ObjectState.Modified)
					{
						w.WriteStartElement("Chunk");
						w.WriteAttributeString("Capacity", XmlConvert.ToString(slot.Capacity));
						w.WriteAttributeString("Position", XmlConvert.ToString(slot.Position));

						using (MemoryStream mstream = new MemoryStream((int)slot.Capacity))
						{
							this.mainStream.Position = slot.Position;
							StreamManager.CopyStream(this.mainStream, slot.Length, mstream);
							w.WriteAttributeString("Content", Convert.ToBase64String(mstream.ToArray()));
						}
						w.WriteEndElement();
					}
				}
				w.WriteEndElement();

				w.WriteEndElement();
				w.Flush();
			}

			return guid;
		}

		private static IList<ObjectSlot> GetObjectSlots(SlotProcessor slotProcessor, Stream input)
		{
			using (XmlReader reader = XmlManager.CreateReader(input, false))
			{
				reader.MoveToContent();
				// Count only decides whether entries are read at all; the loop ends at the first
				// node not named "e", normally the closing Index element, so the entries present,
				// not Count, set how many slots are read.
				int count = XmlConvert.ToInt32(reader.GetAttribute("Count"));
				List<ObjectSlot> result = new List<ObjectSlot>();

				if (count > 0)
				{
					while (true)
					{
						reader.Read();

						if (reader.Name != "e")
							break;

						string strHeader = reader.GetAttribute(HeaderAttribute);
						long length = XmlConvert.ToInt64(reader.GetAttribute(LengthAttribute));
						long position = XmlConvert.ToInt64(reader.GetAttribute(PositionAttribute));
						long capacity = XmlConvert.ToInt64(reader.GetAttribute(CapacityAttribute));

						ObjectSlotHeader slotHeader = ObjectSlotHeader.Parse(strHeader);

						PersistenceBoundaries.PersistentClass persistentClass = slotProcessor.PersistenceModel.Classes.Find(slotHeader.ClassId);

						// Entries whose class id is absent from the current model, or whose class
						// does not allow instances, are skipped without error.
						if (persistentClass != null)
						{
							// Add slot only if in current persistence model
							// (It might read legacy objects otherwise)
							if (persistentClass.AllowInstances)
								result.Add(new ObjectSlot(slotProcessor, slotHeader, position, length, capacity));
						}
					}
				}

				return result;
			}
		}
		/// <summary>
		/// Rounds up to the next multiple of 128 strictly greater than length: 200 gives 256, 256
		/// gives 384 and 0 gives 128, so a rewritten object can grow a little before it must be
		/// moved.
		/// </summary>
		private static long GetOptimalCapacity(long length)
		{
			return (length / 128 + 1) * 128;
		}
		private static FileStream Open(ObjectLibraryConnectionSettings connectionSettings)
		{
			return Open(connectionSettings.FileName, connectionSettings.AccessMode, connectionSettings.Timeout);
		}
		private static FileStream Open(string fileName, ObjectLibraryAccessMode accessMode, int timeout)
		{
			FileAccess fileAccess;
			FileShare fileShare;

			// Read lets other readers share the file; ExclusiveRead and every other mode,
			// including ReadWrite, lock out all other access.
			switch (accessMode)
			{
				case ObjectLibraryAccessMode.Read:
					fileAccess = FileAccess.Read;
					fileShare = FileShare.Read;
					break;

				case ObjectLibraryAccessMode.ExclusiveRead:
					fileAccess = FileAccess.Read;
					fileShare = FileShare.None;					
					break;

				default:
					fileAccess = FileAccess.ReadWrite;
					fileShare = FileShare.None;					
					break;
			}

			FileStream result = null;
			// timeout counts attempts one second apart: 3 gives up to three attempts with two
			// waits, while 0 or a negative value gives one attempt whose failure throws
			// TimeoutException at once.
			int realTimeout = Math.Max(timeout, 1);

			for (int i = 0; i < realTimeout; i++)
			{
				try
				{
					result = new FileStream(fileName, FileMode.Open, fileAccess, fileShare);
				}
				catch (Exception ex)
				{
					// Retry
					bool canRetry = (timeout > 0 && i < realTimeout - 1);

					if (canRetry)
						Thread.Sleep(1000);
					else
						throw new TimeoutException("Cannot connect to object library.", ex);

					continue;
				}

				break;
			}

			return result;
		}
		private void OpenLibrary()
		{
			this.mainStream = Open(this.ConnectionSettings);
			this.header = new ObjectLibraryHeader(this.mainStream);
		}
		/// <summary>
		/// Restores the file in a fixed order: truncate to the old index position, write back saved
		/// chunks, then the index, and the header last, so if recovery stops midway the header
		/// still carries the mark and recovery runs again on the next open.
		/// </summary>
		private void RollbackTransaction(Guid limboTransactionGuid)
		{
			MemoryStream headerStream = null;
			MemoryStream indexStream = null;

			// Read transaction file
			FileStream transStream = new FileStream(this.TransactionFileName, FileMode.Open, FileAccess.Read, FileShare.Write, FileStreamBufferSize);

			using (FileStream rollbackStream = new FileStream(this.ConnectionSettings.FileName, FileMode.Open, FileAccess.Write, FileShare.None, FileStreamBufferSize))
			{
				using (XmlReader reader = XmlManager.CreateReader(transStream, true))
				{
					try
					{
						reader.MoveToContent();

						Guid tguid = XmlConvert.ToGuid(reader.GetAttribute("Guid"));

						// A side file from another transaction is refused, which OpenCore reports
						// as an unrecoverable limbo transaction.
						if (tguid != limboTransactionGuid)
							throw new InvalidOperationException("Cannot rollback limbo transaction. Guid does not match.");

						long libraryIndexPosition = XmlConvert.ToInt64(reader.GetAttribute("LibraryIndexPosition"));

						// Cutting the file at the old index position drops the chunks appended by
						// the interrupted save together with any partial new index.
						rollbackStream.SetLength(libraryIndexPosition);

						// Each Read steps to the next element in the order CreateTransactionFile
						// wrote them: LibraryHeader, LibraryIndex, Chunks, then the first Chunk,
						// if any.
						reader.Read();
						headerStream = new MemoryStream(ObjectLibraryHeader.Capacity);

						byte[] headerContent = Convert.FromBase64String(reader.GetAttribute("Content"));
						headerStream.Write(headerContent, 0, headerContent.Length);// Read header
						headerStream.Position = 0;

						reader.Read();
						indexStream = new MemoryStream(Convert.FromBase64String(reader.GetAttribute("Content"))); // Read index

						reader.Read();
						reader.Read();

						// Each saved chunk goes back to its original position, undoing the
						// in-place overwrites.
						while (reader.Name == "Chunk")
						{
							byte[] content = Convert.FromBase64String(reader.GetAttribute("Content"));

							using (MemoryStream slotStream = new MemoryStream(content))
							{
								rollbackStream.Position = XmlConvert.ToInt64(reader.GetAttribute("Position"));
								StreamManager.CopyStream(slotStream, rollbackStream);
								rollbackStream.Flush();
							}

							reader.Read();
						}

						// Copy index
						rollbackStream.Position = libraryIndexPosition;
						StreamManager.CopyStream(indexStream, rollbackStream);

						// Copy header
						rollbackStream.Position = 0;
						StreamManager.CopyStream(headerStream, rollbackStream);
						rollbackStream.Flush();
					}
					finally
					{
						if (headerStream != null)
							headerStream.Close();

						if (indexStream != null)
							indexStream.Close();
					}
				}
			}
		}
		/// <summary>
		/// Writes the serialized object over its existing chunk if it fits, otherwise at the end of
		/// the file. Example: a slot with capacity 128 and 150 bytes of new data gets capacity 256
		/// and is appended at mainStream.Length, leaving the old 128 bytes unreferenced; 100 bytes
		/// would be written at the old position.
		/// </summary>
		private void UpdateChunk(ObjectSlot slot, MemoryStream data)
		{
			long capacity = slot.Capacity;
			bool isNewChunk = (slot.Capacity < data.Length);

			if (isNewChunk)
				capacity = GetOptimalCapacity(data.Length);

			long length = data.Length;
			// Padding the buffer to the full capacity makes the write cover the whole chunk, while
			// the real data length is kept in length for the slot.
			data.SetLength(capacity);

			long position;
			if (isNewChunk)
				position = this.mainStream.Length;// Append at the end
			else
				position = slot.Position;

			this.mainStream.Position = position;
			StreamManager.CopyStream(data, this.mainStream);
			// The slot records its new position, real length and capacity, which WriteIndex later
			// stores in the index.
			slot.UpdateChunkData(position, length, capacity);
		}
		/// <summary>
		/// Returns the number of bytes written; the index has Count 0, which GetObjectSlots reads
		/// as having no entries.
		/// </summary>
		private static long WriteEmptyIndex(Stream output)
		{
			using (MemoryStream memory = new MemoryStream())
			{
				using (XmlWriter writer = XmlManager.CreateWriter(memory, false))
				{
					writer.WriteStartElement("Index");
					writer.WriteAttributeString("Count", XmlConvert.ToString(0));
					writer.WriteEndElement();

					writer.Flush();
					memory.Position = 0;

					StreamManager.CopyStream(memory, output);

					return memory.Length;
				}
			}
		}
		/// <summary>
		/// Deleted slots are left out, so their chunks stay in the file but are no longer
		/// reachable; Count is the number of entries actually written. The slots sequence is
		/// enumerated twice, once to count and once to write.
		/// </summary>
		private static long WriteIndex(Stream output, IEnumerable<ObjectSlot> slots)
		{
			int slotsToBeDeleted = 0;
			int slotsToBeWritten = 0;

			foreach (ObjectSlot slot in slots)
			{
				if (slot.IsDeleted)
					slotsToBeDeleted++;
				else
					slotsToBeWritten++;
			}

			using (MemoryStream memory = new MemoryStream())
			{
				using (XmlWriter writer = XmlManager.CreateWriter(memory, false))
				{
					writer.WriteStartElement("Index");
					writer.WriteAttributeString("Count", XmlConvert.ToString(slotsToBeWritten));

					foreach (ObjectSlot slot in slots)
					{
						if (!slot.IsDeleted)
						{
							string header = ObjectSlotHeader.AsString(slot.Identity, slot.ClassId, slot.TrackingMode, slot.Version);
							WriteIndexEntry(writer, header, slot.Length, slot.Position, slot.Capacity);
						}
					}

					writer.WriteEndElement();
					writer.Flush();
					memory.Position = 0;

					StreamManager.CopyStream(memory, output);

					return memory.Length;
				}
			}
		}
		/// <summary>
		/// Writes one "e" element per slot in the attribute layout GetObjectSlots reads back.
		/// </summary>
		private static void WriteIndexEntry(XmlWriter w, string header, long length, long position, long capacity)
		{
			w.WriteStartElement("e");
			w.WriteAttributeString(HeaderAttribute, header);
			w.WriteAttributeString(LengthAttribute, XmlConvert.ToString(length));
			w.WriteAttributeString(PositionAttribute, XmlConvert.ToString(position));
			w.WriteAttributeString(CapacityAttribute, XmlConvert.ToString(capacity));
			w.WriteEndElement();
		}
		#region ObjectLibrary implementation

		/// <summary>
		/// The side file is written first because it reads the old index that the following
		/// SetLength removes; only then is the transaction GUID written into the header at offset 0
		/// and flushed.
		/// </summary>
		protected override void BeginTransactionCore(IEnumerable<ObjectSlot> slots, IList<ObjectSlot> changedSlots)
		{
			// Create transaction file
			this.transactionGuid = CreateTransactionFile(changedSlots);

			// Mark start of transaction in library file
			this.mainStream.SetLength(this.header.IndexPosition);
			this.mainStream.Position = 0;
			this.header.TransactionGuid = this.transactionGuid;
			this.header.Write(this.mainStream);
			this.mainStream.Flush();
		}
		protected override void CancelTransactionCore()
		{
			// The header on disk and in memory still carry the transaction GUID, so the file is
			// restored only by the recovery in OpenCore.
			this.transactionGuid = Guid.Empty;

			// Actual rollback is performed later - when library is opened and limbo transaction is recovered.
		}
		protected override void CloseCore()
		{
			CloseLibrary();
		}
		/// <summary>
		/// FileMode.Create replaces an existing file; the header region is reserved first, the
		/// empty index written right after it, and the header written last with IndexPosition equal
		/// to ObjectLibraryHeader.Capacity.
		/// </summary>
		protected override void CreateCore(Guid persistenceModelGuid, Guid objectLibraryGuid, int idGenerator)
		{
			// Create file stream
			using (FileStream stream = new FileStream(this.ConnectionSettings.FileName, FileMode.Create, FileAccess.ReadWrite, FileShare.None, FileStreamBufferSize))
			{
				ObjectLibraryHeader h1;

				stream.SetLength(ObjectLibraryHeader.Capacity);

				// Write index
				stream.Position = stream.Length;
				WriteEmptyIndex(stream);

				// Write header
				h1 = new ObjectLibraryHeader(persistenceModelGuid, objectLibraryGuid, idGenerator);
				h1.IndexPosition = ObjectLibraryHeader.Capacity;

				stream.Position = 0;
				h1.Write(stream);
				stream.Flush();
			}
		}
		protected override void DeleteCore()
		{
			File.Delete(this.ConnectionSettings.FileName);
		}
		/// <summary>
		/// Reads exactly slot.Length bytes from the slot position, skipping the capacity padding,
		/// and deserializes from that copy.
		/// </summary>
		protected override void DeserializeObjectCore(ObjectSlot slot)
		{
			this.mainStream.Position = slot.Position;
			using (MemoryStream input = new MemoryStream((int)slot.Capacity))
			{
				StreamManager.CopyStream(this.mainStream, slot.Length, input);
				input.Position = 0;
				ObjectReader.Read(input, slot);
			}
		}
		protected override void EndTransactionCore(IEnumerable<ObjectSlot> slots, IList<ObjectSlot> changedSlots)
		{
			// Write Index
			this.mainStream.Position = this.mainStream.Length;
			this.header.IndexPosition = this.mainStream.Position;
			WriteIndex(this.mainStream, slots);

			// Update and Write Header
			this.mainStream.Position = 0;
			this.header.TransactionGuid = Guid.Empty;
			this.header.Write(this.mainStream);
			this.mainStream.Flush();

			// The header is cleared and flushed before the side file is deleted, so a crash in
			// between leaves a clear header and a stray side file rather than a marked header
			// with no backup.
			File.Delete(this.TransactionFileName); // Mark successful transaction in library file by deleting the transaction file

			// Mark end of transaction:
			transactionGuid = Guid.Empty;
		}
		protected override bool ExistsCore()
		{
			return File.Exists(this.ConnectionSettings.FileName);
		}
		protected override ObjectLibraryInformation GetInformationCore()
		{
			return new ObjectLibraryInformation(this.header, this.mainStream.Length);
		}
		/// <summary>
		/// With the library open, the cached header answers; otherwise the file is opened briefly
		/// in read-write mode with the configured retry timeout only to read the header.
		/// </summary>
		protected override int GetLastUsedIdentityCore()
		{
			// Check if library is open
			if (this.State == ObjectLibraryState.Open)
			{
				return this.header.IdGenerator;
			}
			else
			{
				// Open library
				using (FileStream stream = Open(this.ConnectionSettings.FileName, ObjectLibraryAccessMode.ReadWrite, this.ConnectionSettings.Timeout))
				{
					// Read object header
					ObjectLibraryHeader h1 = new ObjectLibraryHeader(stream);
					return h1.IdGenerator;
				}
			}
		}
		/// <summary>
		/// Takes the next identity from the header and writes the header back to offset 0 at once,
		/// so the counter is stored outside any save; in the open case the write is not flushed
		/// here.
		/// </summary>
		protected override int GetNewIdentityCore()
		{
			int result;

			// Check if library is open
			if (this.State == ObjectLibraryState.Open)
			{
				result = header.GetNewIdentity();
				this.mainStream.Position = 0;
				this.header.Write(this.mainStream);
			}
			else
			{
				// Open library
				using (FileStream stream = Open(this.ConnectionSettings.FileName, ObjectLibraryAccessMode.ReadWrite, this.ConnectionSettings.Timeout))
				{
					// Read object header
					ObjectLibraryHeader h1 = new ObjectLibraryHeader(stream);

					result = h1.GetNewIdentity();

					stream.Position = 0;
					h1.Write(stream);
				}
			}

			return result;
		}
		protected override Guid GuidCore
		{
			get { return this.header.ObjectLibraryGuid; }
		}
		protected override IList<ObjectSlot> OpenCore(SlotProcessor slotProcessor)
		{
			try
			{
				// OpenLibrary leaves mainStream and header set; the check below accepts only
				// headers whose version text starts with "4.", ignoring case.
				OpenLibrary();

				// Validate format
				if (!this.header.Version.StartsWith("4.", StringComparison.OrdinalIgnoreCase))
					throw new ObjectLibraryException("The object library has an invalid or unsupported version.");

				// Rollback if limbo transaction
				if (this.header.TransactionGuid != Guid.Empty)
				{
					// A non-empty transaction GUID means a save was interrupted: the library is
					// closed so RollbackTransaction can open the file for writing, the side file
					// is deleted after a successful rollback, and the file is reopened with its
					// restored header.
					Guid limboTransactionGuid = this.header.TransactionGuid;

					// Close object library
					CloseLibrary();

					try
					{
						RollbackTransaction(limboTransactionGuid);
						File.Delete(this.TransactionFileName);

						// Reopen
						OpenLibrary();
					}
					catch (Exception ex)
					{
						throw new ObjectLibraryException("Unable to recover limbo transaction.", ex);
					}
				}

				// Read index
				this.mainStream.Position = this.header.IndexPosition;

				// The index is parsed from its stored position to the end of the stream.
				return GetObjectSlots(slotProcessor, this.mainStream);
			}
			catch
			{
				// The stream is closed here because the base Open calls CloseCore only once the
				// state has become Open, which has not happened yet.
				CloseLibrary();
				throw;
			}
		}
		protected override Guid PersistenceModelGuidCore
		{
			get { return this.header.PersistenceModelGuid; }
		}
		/// <summary>
		/// Progress is reported only when the whole-number percentage before slot r is a multiple
		/// of 5, then 100 at the end: with 40 slots r=2 reports 5 while r=1 (2%) reports nothing;
		/// with 3 slots only 0 and 100 are reported.
		/// </summary>
		protected override void UpdateCore(IList<ObjectSlot> changedSlots, Action<int> onProgress)
		{
			for (int r = 0; r < changedSlots.Count; r++)
			{
				if (onProgress != null)
				{
					int percent = Math.Min(r * 100 / changedSlots.Count, 100);

					if (percent % 5 == 0)
						onProgress(percent);
				}

				ObjectSlot slot = changedSlots[r];

				// Deleted slots are not written; WriteIndex later leaves them out of the index.
				if (!slot.IsDeleted)
				{
					using (MemoryStream memory = new MemoryStream())
					{
						ObjectWriter.Write(memory, slot);
						memory.Position = 0;
						UpdateChunk(slot, memory);
					}
				}
			}

			if (onProgress != null)
				onProgress(100);
		}
		#endregion
	}
}

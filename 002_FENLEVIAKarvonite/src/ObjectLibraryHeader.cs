using System;
using System.IO;
using System.Text;
using System.Xml;

namespace FENLEVIA.Karvonite
{
	/// <summary>
	/// The fixed header at offset 0 of a library file. It is written as one XML element padded
	/// with spaces to <see cref="Capacity"/> bytes, so the written bytes can be copied back over
	/// the header area as they are.
	/// </summary>
	internal sealed class ObjectLibraryHeader
	{
		/// <summary>
		/// The bytes reserved for the header before the first index.
		/// </summary>
		internal const int Capacity = 512;
		private const string CurrentVersion = "4.0";

		private readonly string version;
		private readonly Guid persistenceModelGuid;
		private readonly Guid objectLibraryGuid;
		private long indexPosition;
		private Guid transactionGuid;
		private int idGenerator;

		/// <summary>
		/// Reads the header from the current position of the stream, which is left open.
		/// </summary>
		internal ObjectLibraryHeader(Stream input)
		{
			MemoryStream memory = new MemoryStream(Capacity);
			StreamManager.CopyStream(input, Capacity, memory);
			memory.Position = 0;

			using (XmlReader reader = XmlManager.CreateReader(memory, true))
			{
				reader.MoveToContent();
				this.version = reader.GetAttribute("Version");
				this.persistenceModelGuid = XmlConvert.ToGuid(reader.GetAttribute("PersistenceModelGuid"));
				this.objectLibraryGuid = XmlConvert.ToGuid(reader.GetAttribute("ObjectLibraryGuid"));
				this.indexPosition = XmlConvert.ToInt64(reader.GetAttribute("IndexPosition"));
				this.transactionGuid = XmlConvert.ToGuid(reader.GetAttribute("TransactionGuid"));
				this.idGenerator = XmlConvert.ToInt32(reader.GetAttribute("IdGenerator"));
			}
		}

		internal ObjectLibraryHeader(Guid persistenceModelGuid, Guid objectLibraryGuid, int idGenerator)
		{
			this.version = CurrentVersion;
			this.persistenceModelGuid = persistenceModelGuid;
			this.objectLibraryGuid = objectLibraryGuid;
			this.idGenerator = idGenerator;
		}

		/// <summary>
		/// Gives the next identity; 0 is skipped, since it stands for a null reference.
		/// </summary>
		internal int GetNewIdentity()
		{
			this.idGenerator++;
			if (this.idGenerator == 0)
				this.idGenerator++;

			return this.idGenerator;
		}

		/// <summary>
		/// Writes exactly <see cref="Capacity"/> bytes at the current position of the stream.
		/// </summary>
		internal void Write(Stream output)
		{
			using (MemoryStream memory = new MemoryStream())
			{
				using (XmlWriter writer = XmlManager.CreateWriter(memory, false))
				{
					writer.WriteStartElement("Header");
					writer.WriteAttributeString("Version", this.version);
					writer.WriteAttributeString("PersistenceModelGuid", XmlConvert.ToString(this.persistenceModelGuid));
					writer.WriteAttributeString("ObjectLibraryGuid", XmlConvert.ToString(this.objectLibraryGuid));
					writer.WriteAttributeString("IndexPosition", XmlConvert.ToString(this.indexPosition));
					writer.WriteAttributeString("TransactionGuid", XmlConvert.ToString(this.transactionGuid));
					writer.WriteAttributeString("IdGenerator", XmlConvert.ToString(this.idGenerator));
					writer.WriteEndElement();
				}

				byte[] padding = Encoding.ASCII.GetBytes(new string(' ', Capacity - (int)memory.Length));
				memory.Write(padding, 0, padding.Length);
				output.Write(memory.GetBuffer(), 0, Capacity);
				output.Flush();
			}
		}

		internal int IdGenerator
		{
			get { return this.idGenerator; }
		}

		internal long IndexPosition
		{
			get { return this.indexPosition; }
			set { this.indexPosition = value; }
		}

		internal Guid ObjectLibraryGuid
		{
			get { return this.objectLibraryGuid; }
		}

		internal Guid PersistenceModelGuid
		{
			get { return this.persistenceModelGuid; }
		}

		internal Guid TransactionGuid
		{
			get { return this.transactionGuid; }
			set { this.transactionGuid = value; }
		}

		internal string Version
		{
			get { return this.version; }
		}
	}
}

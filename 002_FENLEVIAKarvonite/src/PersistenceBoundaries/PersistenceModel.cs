/*
 * Reads a persistence model XML document from a stream into collections of persistent classes and
 * structures, then resolves the kind of every declared data member in a fixed order. The
 * constructor hands the stream to ReadDocument and puts the stream position back afterwards, even
 * when reading throws. Each PersistenceModelMember built while parsing calls RegisterElement from
 * its own constructor, so all members land in one Id-keyed dictionary. CheckPersistentClass and
 * CheckPersistentStructure are the lookups PersistentDataMember.Initialize uses to map a CLR type
 * to its model entry, and they throw when the type is not in the model.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace FENLEVIA.Karvonite.PersistenceBoundaries
{
	/// <summary>
	/// Describes the persistent classes and structures read from a persistence model document.
	/// </summary>
	public sealed class PersistenceModel
	{
		#region Fields
		private PersistentClassCollection classes;
		private PersistentStructureCollection structures;
		private Guid guid;
		/// <summary>
		/// Shared by classes, structures and data members alike, so an Id must be unique across all
		/// of them, not just within one collection.
		/// </summary>
		private Dictionary<int, PersistenceModelMember> elements = new Dictionary<int, PersistenceModelMember>();
		/// <summary>
		/// Stays 1 when the document has no Evolution attribute.
		/// </summary>
		private int evolution = 1;
		#endregion

		#region Constructors
		internal PersistenceModel(Stream stream)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");

			// The stream position is restored after the model has been read.
			long startPosition = stream.Position;
			// Reading and then setting Position needs a seekable stream; a stream that cannot seek
			// fails here with NotSupportedException.
			try
			{
				ReadDocument(stream);
			}
			finally
			{
				// Runs on success and on failure, so the caller can read the same stream again
				// from where it started.
				stream.Position = startPosition;
			}
		}
		#endregion

		#region Methods
		private void PopulateClasses(XmlNode namespaceNode, IList<PersistentClass> list)
		{
			foreach (XmlNode classNode in namespaceNode["Classes"])
				list.Add(new PersistentClass(this, classNode));
		}

		private void PopulateStructures(XmlNode namespaceNode, IList<PersistentStructure> list)
		{
			foreach (XmlNode structureNode in namespaceNode["Structures"])
				list.Add(new PersistentStructure(this, structureNode));
		}

		private void ReadDocument(Stream stream)
		{
			XmlDocument document = new XmlDocument();
			// With no resolver, the document loads without fetching external DTDs or entities.
			document.XmlResolver = null;
			document.Load(stream);

			XmlNode modelNode = document.DocumentElement;

			// IsValid, Guid and the Assemblies element are taken as present; only Version and
			// Evolution are tested for absence.
			if (!XmlConvert.ToBoolean(modelNode.Attributes["IsValid"].Value))
				throw new PersistenceModelException("Persistence Model file contains errors.");

			// A model without a Version attribute is rejected before any class or structure is
			// built.
			if (modelNode.Attributes["Version"] == null)
				throw new PersistenceModelException("Persistence Model must be upgraded. Just open it with the Persistence Model Designer.");

			this.guid = XmlConvert.ToGuid(modelNode.Attributes["Guid"].Value);

			XmlAttribute evolutionAttribute = modelNode.Attributes["Evolution"];
			if (evolutionAttribute != null)
				this.evolution = XmlConvert.ToInt32(evolutionAttribute.Value);

			List<PersistentClass> classList = new List<PersistentClass>();
			List<PersistentStructure> structureList = new List<PersistentStructure>();

			// Flattens Assemblies, then Namespaces, then the Classes and Structures of each
			// namespace into two lists in document order.
			foreach (XmlNode assemblyNode in modelNode["Assemblies"])
			{
				foreach (XmlNode namespaceNode in assemblyNode["Namespaces"])
				{
					PopulateClasses(namespaceNode, classList);
					PopulateStructures(namespaceNode, structureList);
				}
			}

			// The collections must exist before any Initialize call, because a class- or
			// structure-typed member resolves its type through this.Classes or this.Structures.
			this.classes = new PersistentClassCollection(classList);
			this.structures = new PersistentStructureCollection(structureList);

			// Classes are initialized first, then their data members; afterwards
			// the classes are prepared and finally the structure members are initialized.
			foreach (PersistentClass persistentClass in this.Classes)
				persistentClass.Initialize();

			// Field and property initialization can call CheckPersistentClass on any class, which
			// is why every class is initialized before any member.
			foreach (PersistentClass persistentClass in this.Classes)
				foreach (PersistentField field in persistentClass.DeclaredFields)
					field.Initialize();

			foreach (PersistentClass persistentClass in this.Classes)
				foreach (PersistentProperty property in persistentClass.DeclaredProperties)
					property.Initialize();

			// Prepare runs only after all declared fields and properties of every class have their
			// kind set.
			foreach (PersistentClass persistentClass in this.Classes)
				persistentClass.Prepare();

			// Initialize throws if called twice, so each member is reached by exactly one of these
			// loops.
			foreach (PersistentStructure persistentStructure in this.Structures)
				foreach (PersistentField field in persistentStructure.DeclaredFields)
					field.Initialize();

			foreach (PersistentStructure persistentStructure in this.Structures)
				foreach (PersistentProperty property in persistentStructure.DeclaredProperties)
					property.Initialize();
		}

		/// <summary>
		/// The match is by exact Type: a subclass not listed in the model is not found even if its
		/// base is. On success the out value is the class Id; on failure nothing is returned and
		/// the exception names the type.
		/// </summary>
		internal PersistentClass CheckPersistentClass(Type type, out int persistentClassId)
		{
			PersistentClass persistentClass = this.Classes.Find(type);
			if (persistentClass == null)
				throw new PersistenceModelException(string.Format(
					CultureInfo.InvariantCulture, "The type '{0}' could not be found.", type.FullName));

			persistentClassId = persistentClass.Id;
			return persistentClass;
		}

		/// <summary>
		/// Same as CheckPersistentClass, but searches the structures.
		/// </summary>
		internal PersistentStructure CheckPersistentStructure(Type type, out int persistentStructureId)
		{
			PersistentStructure persistentStructure = this.Structures.Find(type);
			if (persistentStructure == null)
				throw new PersistenceModelException(string.Format(
					CultureInfo.InvariantCulture, "The type '{0}' could not be found.", type.FullName));

			persistentStructureId = persistentStructure.Id;
			return persistentStructure;
		}

		internal void RegisterElement(PersistenceModelMember element)
		{
			// A second element with an Id already registered makes Dictionary.Add throw
			// ArgumentException.
			this.elements.Add(element.Id, element);
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets the persistent classes of this model.
		/// </summary>
		public PersistentClassCollection Classes { get { return this.classes; } }

		/// <summary>
		/// Gets the evolution number of this model.
		/// </summary>
		public int Evolution { get { return this.evolution; } }

		/// <summary>
		/// Gets the unique identity of this model.
		/// </summary>
		public Guid Guid { get { return this.guid; } }

		/// <summary>
		/// Gets the persistent structures of this model.
		/// </summary>
		public PersistentStructureCollection Structures { get { return this.structures; } }
		#endregion
	}
}

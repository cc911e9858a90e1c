/*
 * Keeps one reader settings object and one writer settings object shared by every caller. Fragment
 * conformance allows several top-level elements. Reading skips comments and whitespace, writing
 * adds no indentation or XML declaration, and neither checks characters. Each create call first
 * sets the close flag on the shared settings.
 */
using System.IO;
using System.Xml;

namespace FENLEVIA.Karvonite
{
	internal static class XmlManager
	{
		private static readonly XmlReaderSettings readerSettings;
		private static readonly XmlWriterSettings writerSettings;

		static XmlManager()
		{
			readerSettings = new XmlReaderSettings();
			readerSettings.CheckCharacters = false;
			readerSettings.ConformanceLevel = ConformanceLevel.Fragment;
			readerSettings.IgnoreComments = true;
			readerSettings.IgnoreWhitespace = true;
			readerSettings.ValidationType = ValidationType.None;

			writerSettings = new XmlWriterSettings();
			writerSettings.CheckCharacters = false;
			writerSettings.ConformanceLevel = ConformanceLevel.Fragment;
			writerSettings.Indent = false;
			writerSettings.OmitXmlDeclaration = true;
		}

		internal static XmlReader CreateReader(Stream input, bool closeInput)
		{
			// This writes the shared settings instance, so the value passed by the latest call is
			// what is in effect.
			readerSettings.CloseInput = closeInput;
			return XmlReader.Create(input, readerSettings);
		}

		internal static XmlWriter CreateWriter(Stream output, bool closeOutput)
		{
			writerSettings.CloseOutput = closeOutput;
			return XmlWriter.Create(output, writerSettings);
		}
	}
}

/*
 * Loads the error help texts once, in the static constructor, from an XML resource embedded in the
 * assembly. They go into a dictionary keyed by error number, which GetErrorDescription reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Reflection;

namespace FENLEVIA.Karvonite.Modeling
{
  /// <summary>
  /// The error help provider.
  /// </summary>
  public static class ErrorHelpProvider
  {
    static ErrorHelpProvider()
    {
      errorHelpDictionary = new Dictionary<int, string>();

      Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("FENLEVIA.Karvonite.Modeling.ErrorHelp.xml");

      XmlReaderSettings settings = new XmlReaderSettings();
      settings.IgnoreWhitespace = true;
      settings.IgnoreComments = true;

      XmlReader reader = XmlReader.Create(stream, settings);

      reader.MoveToContent();
      // MoveToContent lands on the root element and Read steps to its first child. The loop
      // therefore expects at least one entry, and it stops at the end tag named Errors.
      reader.Read();

      do
      {
        int errorNumber = XmlConvert.ToInt32(reader.GetAttribute("Number"));
        string description = reader.ReadString().Trim();
        // A repeated Number makes Dictionary.Add throw, which fails the type initializer.
        errorHelpDictionary.Add(errorNumber, description);
        reader.Read();
      } while (reader.Name != "Errors");
    }

    public static string GetErrorDescription(int errorNumber)
    {
      string description;
      // An unknown number leaves description null, so the caller gets null rather than an
      // exception.
      errorHelpDictionary.TryGetValue(errorNumber, out description);
      return description;
    }

    private static Dictionary<int, string> errorHelpDictionary;
  }
}

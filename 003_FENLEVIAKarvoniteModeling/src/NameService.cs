/*
 * Helpers that generate an unused default name for a new element and check a name against
 * identifier-like rules.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace FENLEVIA.Karvonite.Modeling
{
  internal static class NameService
  {
    internal const int MaximumLength = 255;

    internal static string CreateName(IEnumerable<ModelElement> nodes, string prefix)
    {
      // Tries prefix1, prefix2 and so on, rescanning nodes after each clash. For example, with
      // elements Class1 and class2, the prefix "Class" yields Class3, because the comparison
      // ignores case.
      int count = 1;
      bool valid = false;
      string name = String.Empty;
      while (!valid)
      {
        valid = true;
        name = prefix + count.ToString();
        foreach (ModelElement element in nodes)
        {
          if (String.Compare(element.Name, name, StringComparison.OrdinalIgnoreCase) == 0)
          {
            valid = false;
            ++count;
            break;
          }
        }
      }
      return name;
    }

    internal static bool IsValidName(string name)
    {
      if (name == null)
      {
        throw new ArgumentNullException("name");
      }
      // A valid name is 1 to 255 letters, decimal digits or underscores and does not start with a
      // digit. "_a1" passes; "1a" and "a-b" fail.
      if (name.Length < 1 || name.Length > MaximumLength)
      {
        return false;
      }
      UnicodeCategory category;
      for (int i = 0; i < name.Length; ++i)
      {
        category = Char.GetUnicodeCategory(name[i]);
        if (i == 0 && category == UnicodeCategory.DecimalDigitNumber)
        {
          return false;
        }
        if (category != UnicodeCategory.UppercaseLetter && category != UnicodeCategory.LowercaseLetter &&
          category != UnicodeCategory.TitlecaseLetter && category != UnicodeCategory.DecimalDigitNumber &&
          name[i] != '_')
        {
          return false;
        }
      }
      return true;
    }
  }
}

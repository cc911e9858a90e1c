using System;

namespace FENLEVIA.Karvonite.Modeling
{
  /// <summary>
  /// Thrown when an element is given a name that is not valid or that a sibling already has.
  /// </summary>
  [Serializable]
  public class InvalidNameException : Exception
  {
    public InvalidNameException(string message) : base(message)
    {
    }
  }
}

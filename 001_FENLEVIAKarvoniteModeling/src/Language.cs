namespace FENLEVIA.Karvonite.Modeling
{
   /// <summary>
   /// Enumerates the supported languages supported by the utilities
   /// suite.
   /// </summary>
   public enum Language
   {
      /// <summary>
      /// Indicates that C# should be used.
      /// </summary>
      CSharp,

      /// <summary>
      /// Indicates that Visual Basic should be used.
      /// </summary>
      VisualBasic
   }
}

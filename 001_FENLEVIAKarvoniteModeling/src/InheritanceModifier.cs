namespace FENLEVIA.Karvonite.Modeling
{
   /// <summary>
   /// Enumerates the inheritance modifiers of a type defined in the mapped
   /// assembly.
   /// </summary>
   public enum InheritanceModifier
   {
      /// <summary>
      /// No modifier has been explicitly applied.
      /// </summary>
      None,

      /// <summary>
      /// The abstract modifier has been applied.
      /// </summary>
      Abstract,

      /// <summary>
      /// The sealed modifier has been applied.
      /// </summary>
      Sealed,

      /// <summary>
      /// The static modifier has been applied.
      /// </summary>
      Static
   }
}

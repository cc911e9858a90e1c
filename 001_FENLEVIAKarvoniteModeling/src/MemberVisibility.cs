namespace FENLEVIA.Karvonite.Modeling
{
   /// <summary>
   /// Enumerates the possible visibilities of a member a class defined in
   /// the load context.
   /// </summary>
   public enum MemberVisibility
   {
      /// <summary>
      /// Indicates that a member's visibility has been designated as private.
      /// A private member is visible within the class that is includes it.
      /// </summary>
      Private,

      /// <summary>
      /// Indicates that a member's visibility has been designated as protected.
      /// A protected member is visible to the class that includes it and
      /// all classes that are directly or transitively a subclass to it.
      /// </summary>
      Protected,

      /// <summary>
      /// Indicates that a member's visibility has been designated as internal.
      /// An internal member is visibile to all classes in the same assembly
      /// where the class that includes it lies.
      /// </summary>
      Internal,

      /// <summary>
      /// Indicates that a member's visibility has been designated as protected
      /// internal, a combination of the meanings for the protected and internal
      /// modifiers.
      /// </summary>
      ProtectedInternal,

      /// <summary>
      /// Indicates that a member's visibility has been designated as public.
      /// A public member is visible to any program.
      /// </summary>
      Public
   }
}

namespace FENLEVIA.Karvonite.Modeling
{
   /// <summary>
   /// Enumerates the possible visibilities of a class defined in
   /// the load context.
   /// </summary>
   public enum TypeVisibility
   {
      /// <summary>
      /// Indicates that the visibility has been designated as public.
      /// A public class is visible to any program.
      /// </summary>
      Public,

      /// <summary>
      /// Indicates that the visibility has been designated as internal.
      /// An internal class is visible within the assembly that it is
      /// defined.
      /// </summary>
      Internal
   }
}

/*
 * Holds one problem that validation found on an element: its number, level, message and the id of
 * its element. ModelElement.UpdateError creates it the first time a message appears for a number,
 * and later rewrites only Message when the wording changes, so the other values stay fixed. The
 * numbers group by hundreds: assemblies, namespaces, types, fields, then properties.
 */
namespace FENLEVIA.Karvonite.Modeling
{
  /// <summary>
  /// One problem that validation found on an element. ErrorHelpProvider describes each number.
  /// </summary>
  public sealed class ModelElementError
  {
    /// <summary>
    /// UpdateError finds an element's existing error by number and ErrorHelpForm looks up help text
    /// by it, so each constant must stay distinct and keep its value.
    /// </summary>
    public const int AssemblyNotFound = 100;
    public const int AssemblyCannotBeMapped = 101;
    public const int NamespaceNotFound = 200;
    public const int TypeNotSupported = 300;
    public const int TypeNotFound = 301;
    public const int TypeClassMapsToStruct = 302;
    public const int TypeStructMapsToClass = 303;
    public const int TypeHasNoDefaultConstructor = 304;
    public const int TypeStructHasNoDataMembers = 305;
    public const int FieldNotFound = 400;
    public const int FieldIsLiteral = 401;
    public const int FieldTypeIsNotPersistable = 402;
    public const int FieldTypeInStructReferencesPersistentClass = 403;
    public const int FieldDeclaredInBaseType = 404;
    public const int FieldTypeHasNoDefaultConstructor = 405;
    public const int PropertyNotFound = 500;
    public const int PropertyTypeIsNotPersistable = 501;
    public const int PropertyMustBeReadWrite = 502;
    public const int PropertyTypeInStructReferencesPersistentClass = 503;
    public const int PropertyDeclaredInBaseType = 504;
    public const int PropertyTypeHasNoDefaultConstructor = 505;

    internal ModelElementError(int errorNumber, ErrorLevel errorLevel, string message, int elementId)
    {
      this.errorNumber = errorNumber;
      this.errorLevel = errorLevel;
      this.message = message;
      // Stores the element's id rather than the element; UpdateError passes the id of the element
      // that owns the error.
      this.elementId = elementId;
    }

    public int ElementId
    {
      get
      {
        return this.elementId;
      }
    }

    public ErrorLevel ErrorLevel
    {
      get
      {
        return this.errorLevel;
      }
    }

    public int ErrorNumber
    {
      get
      {
        return this.errorNumber;
      }
    }

    public string Message
    {
      get
      {
        return this.message;
      }
      // Only UpdateError sets this, and then it reports the same error object again through
      // OnErrorAdded.
      internal set
      {
        this.message = value;
      }
    }

    private readonly int elementId;
    private readonly ErrorLevel errorLevel;
    private readonly int errorNumber;
    private string message;
  }
}

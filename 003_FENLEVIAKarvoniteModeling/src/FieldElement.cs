/*
 * Model element for a persistent field of a persistent class or structure. The field is resolved
 * by name against the parent TypeElement's mapped type. ValidateCore refreshes that lookup and
 * then runs an ordered chain of checks, each feeding one ModelElementError to UpdateError. After
 * the first failing check, hasLowerPriority stops every later check from building a message, so
 * those later UpdateError calls receive null. The display properties read the cached mappedField
 * and return empty text when it is null.
 */
using System;
using System.ComponentModel;
using System.Xml;

using FENLEVIA.Karvonite.PersistenceBoundaries;

namespace FENLEVIA.Karvonite.Modeling
{
  [DisplayName("Persistent Field")]
  public sealed class FieldElement : ModelElement
  {
    public FieldElement(TypeElement parent) : base(parent)
    {
    }

    internal FieldElement(Model model, TypeElement parent, XmlNode node) : base(model, parent, node)
    {
    }

    internal FieldElement(TypeElement parent, int id, string name) : base(parent, id, name)
    {
    }

    /// <summary>
    /// Finds the field by Name among the fields declared on the parent's mapped type. If there is
    /// no parent TypeElement or no mapped type, the cache becomes null.
    /// </summary>
    private void UpdateReflectionData()
    {
      if (this.TypeElement == null || this.TypeElement.MappedType == null)
      {
        this.mappedField = null;
        return;
      }
      this.mappedField = this.TypeElement.MappedType.GetDeclaredField(this.Name);
      return;
    }

    protected override void OnWrite(XmlWriter writer)
    {
      base.OnWrite(writer);
      // mappedField is refreshed only by ValidateCore, so MappedType is written only if the field
      // resolved at the last validation.
      if (this.mappedField != null)
      {
        writer.WriteAttributeString("MappedType", this.mappedField.FieldType.FriendlyName);
      }
      return;
    }

    protected override void ValidateCore()
    {
      // The refresh must come first, because every check below and the display properties read
      // mappedField.
      this.UpdateReflectionData();
      if (this.Parent == null)
      {
        return;
      }
      // An unmapped parent type is reported by TypeElement.ValidateCore as TypeNotFound, so in
      // that case all field checks start out suppressed.
      bool hasLowerPriority = this.TypeElement.MappedType == null;
      // Check the corresponding field ...
      string message = null;
      // Each check follows the same pattern: build a message only if no earlier check failed, then
      // pass the message, or null, to UpdateError.
      if (!hasLowerPriority && this.mappedField == null)
      {
        message = String.Format("The type '{0}' does not declare a field with the name '{1}'.", TypeElement.FullName, Name);
        hasLowerPriority = true;
      }
      UpdateError(ModelElementError.FieldNotFound, message, ErrorLevel.FatalError);
      // Check if it is a constant ...
      message = null;
      // mappedField is non-null here, because every path where it is null has already set
      // hasLowerPriority.
      if (!hasLowerPriority && this.mappedField.IsLiteral)
      {
        message = String.Format("The field '{0}' is a constant.", this.mappedField.Name);
        hasLowerPriority = true;
      }
      UpdateError(ModelElementError.FieldIsLiteral, message);
      // Validate the return type ...
      message = null;
      if (!hasLowerPriority && !this.Model.IsValidFieldType(this.mappedField))
      {
        message = String.Format("The type of the field '{0}' is not a persistable type.", Name);
        hasLowerPriority = true;
      }
      UpdateError(ModelElementError.FieldTypeIsNotPersistable, message);
      // Validate whether a struct has a field of a class ...
      message = null;
      // Only structures get this check: a struct field whose type maps to a ClassElement in the
      // model is rejected.
      if (!hasLowerPriority)
      {
        if (this.Parent is StructElement)
        {
          ClassElement element = this.Model.FindTypeElement(this.mappedField.FieldType) as ClassElement;
          if (element != null)
          {
            message = String.Format("'{0}': The type of a persistent field declared in a persistent structure cannot be a persistent class.", Name);
            hasLowerPriority = true;
          }
        }
      }
      this.UpdateError(ModelElementError.FieldTypeInStructReferencesPersistentClass, message);
      // Validate whether the same field is not already declared in a parent class ...
      message = null;
      if (!hasLowerPriority)
      {
        ClassElement classElement = this.Parent as ClassElement;
        if (classElement != null)
        {
          // classElement.MappedType is non-null here, since hasLowerPriority would otherwise be
          // set. Each BaseTypes entry must contain a comma, because nameParts[1] is read. The
          // first two comma-separated parts are passed to FindTypeElement.
          foreach (string baseTypeName in classElement.MappedType.BaseTypes)
          {
            string[] nameParts = baseTypeName.Split(new char[] { ',' });
            TypeElement element = this.Model.FindTypeElement(nameParts[0], nameParts[1]);
            // The search stops at the first base type in the model that already declares a field
            // with this name.
            if (element != null && element.Elements.Find<FieldElement>(this.Name) != null)
            {
              message = String.Format("'{0}': a persistent field with the same name is already declared in the '{1}' class.",
                                      Name, element.MappedType.FullDisplayName);
              hasLowerPriority = true;
              break;
            }
          }
        }
      }
      this.UpdateError(ModelElementError.FieldDeclaredInBaseType, message);
      // Check whether a collection/dictionary has a default constructor ...
      message = null;
      if (!hasLowerPriority)
      {
        // Only collection and dictionary field types need a default constructor, and a missing one
        // is reported only at Warning level.
        if (this.mappedField.FieldType.IsCollection || this.mappedField.FieldType.IsDictionary)
        {
          if (!this.mappedField.FieldType.HasDefaultConstructor)
          {
            message = String.Format("'{0}': collection or dictionary has no default constructor.", Name);
            hasLowerPriority = true;
          }
        }
      }
      this.UpdateError(ModelElementError.FieldTypeHasNoDefaultConstructor, message, ErrorLevel.Warning);
      return;
    }

    internal override bool Leaf
    {
      get
      {
        // Fields have no children, and CanParent refuses every type.
        return true;
      }
    }

    private const string PropertiesCategory = "Member Properties";

    [Description("Specify the field's access modifier.")]
    [Category(PropertiesCategory)]
    public string Access
    {
      get
      {
        if (this.mappedField != null)
        {
          return this.mappedField.AccessModifier;
        }
        return String.Empty;
      }
    }

    public override bool CanParent(Type type)
    {
      return false;
    }

    [Category(PropertiesCategory)]
    [Browsable(true)]
    public override int Id
    {
      get
      {
        return base.Id;
      }
    }

    [Browsable(false)]
    public IMappedField MappedField
    {
      get
      {
        return this.mappedField;
      }
    }

    [Browsable(false)]
    public NamespaceElement Namespace
    {
      get
      {
        if (this.TypeElement != null)
        {
          return this.TypeElement.Namespace;
        }
        return null;
      }
    }

    [Category(PropertiesCategory)]
    [Description("The kind of persistable type of the field.")]
    [DisplayName("Persistable Type Kind")]
    public string PersistableTypeKind_
    {
      // Maps the field type's kind to display text. An unresolved field, or a kind not listed
      // below, gives an empty string.
      get
      {
        if (this.mappedField == null)
        {
          return String.Empty;
        }
        if (this.mappedField.FieldType.PersistableTypeKind == PersistableTypeKind.Enumeration)
        {
          return "Enumeration";
        }
        if (this.mappedField.FieldType.PersistableTypeKind == PersistableTypeKind.Collection)
        {
          return "Collection";
        }
        if (this.mappedField.FieldType.PersistableTypeKind == PersistableTypeKind.Dictionary)
        {
          return "Dictionary";
        }
        if (this.mappedField.FieldType.PersistableTypeKind == PersistableTypeKind.PredefinedType)
        {
          return "Predefined Type";
        }
        if (this.mappedField.FieldType.PersistableTypeKind == PersistableTypeKind.Structure)
        {
          return "Persistent Structure";
        }
        if (this.mappedField.FieldType.PersistableTypeKind == PersistableTypeKind.Class)
        {
          return "Persistent Class";
        }
        return String.Empty;
      }
    }

    [Category(PropertiesCategory)]
    [Description("The type of the field.")]
    public string Type
    {
      get
      {
        if (this.mappedField != null)
        {
          return this.mappedField.FieldType.FullDisplayName;
        }
        return String.Empty;
      }
    }

    [Browsable(false)]
    public TypeElement TypeElement
    {
      get
      {
        // Null when the parent is not a TypeElement, which UpdateReflectionData and Namespace
        // treat as unresolved.
        return this.Parent as TypeElement;
      }
    }

    private IMappedField mappedField;
  }
}

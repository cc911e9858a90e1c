/*
 * Base model element for a persistent class or structure, mapped by name to a type in its
 * namespace's mapped assembly. UpdateReflectionData runs at the start of ValidateCore: it resolves
 * that type and caches its interfaces, base-type name and base-type element. The display
 * properties and OnWrite read these caches, so they reflect the last validation. ValidateCore then
 * applies a prioritized chain of checks, where the first failure suppresses the rest. OnRead and
 * OnWrite round-trip the Fields and Properties children.
 */
using System;
using System.ComponentModel;
using System.Xml;

namespace FENLEVIA.Karvonite.Modeling
{
  public abstract class TypeElement : ModelElement
  {
    public TypeElement(NamespaceElement parent) : base(parent)
    {
    }

    protected TypeElement(Model model, NamespaceElement parent, XmlNode node) : base(model, parent, node)
    {
    }

    protected TypeElement(ModelElement parent, int id, string name) : base(parent, id, name)
    {
    }

    /// <summary>
    /// Resets the caches to the unresolved state: null references and empty strings.
    /// </summary>
    private void ClearReflectionData()
    {
      this.baseType = null;
      this.mappedType = null;
      this.implements = String.Empty;
      this.inherits = String.Empty;
      return;
    }

    private IMappedType GetMappedType(string name)
    {
      // Returns null when the assembly, its mapping or the namespace is missing. Otherwise it
      // looks up namespace name, a dot and the name; for example, namespace Shop and name Order
      // give "Shop.Order".
      if (this.Assembly == null || this.Assembly.MappedAssembly == null || this.Namespace == null)
      {
        return null;
      }
      return this.Assembly.MappedAssembly.GetType(this.Namespace.Name + "." + name);
    }

    private void UpdateReflectionData()
    {
      // The lookup uses NameKey, not Name.
      this.mappedType = this.GetMappedType(this.NameKey);
      if (this.mappedType == null)
      {
        this.ClearReflectionData();
        return;
      }
      // Builds Implements as a comma-separated list of interface display names, such as "IA, IB".
      // With no interfaces, String.Join gives an empty string.
      string[] names = new string[this.mappedType.Interfaces.Count];
      for (int i = 0; i < this.mappedType.Interfaces.Count; ++i)
      {
        names[i] = this.mappedType.Interfaces[i].FullDisplayName;
      }
      this.implements = String.Join(", ", names);
      if (this.mappedType.BaseType != null)
      {
        // baseType may be null even when inherits names a base type, and OnWrite then writes id 0.
        this.baseType = this.Model.FindTypeElement(this.mappedType.BaseType);
        this.inherits = this.mappedType.BaseType.FullDisplayName;
      }
      else
      {
        this.baseType = null;
        this.inherits = String.Empty;
      }
      return;
    }

    protected override string OnFormatName(string name)
    {
      // When the type resolves, the entered name is replaced by the mapped type's own Name;
      // otherwise it is kept as entered.
      IMappedType t = this.GetMappedType(name);
      if (t != null)
      {
        return t.Name;
      }
      return name;
    }

    protected override void OnRead(XmlNode node)
    {
      base.OnRead(node);
      // Fields is optional, but a node without Properties makes the second foreach throw.
      if (node["Fields"] != null)
      {
        foreach (XmlNode child in node["Fields"])
        {
          new FieldElement(this.Model, this, child);
        }
      }
      foreach (XmlNode child in node["Properties"])
      {
        new PropertyElement(this.Model, this, child);
      }
      return;
    }

    protected override void OnWrite(XmlWriter writer)
    {
      base.OnWrite(writer);
      if (this.mappedType != null)
      {
        // A base type with no element in the model is written as id 0.
        writer.WriteAttributeString("BaseClassId", XmlConvert.ToString(this.baseType == null ? 0 : this.baseType.Id));
        writer.WriteAttributeString("Type", this.mappedType.AssemblyQualifiedName);
        writer.WriteAttributeString("IsAbstract", XmlConvert.ToString(this.mappedType.IsAbstract));
      }
      // The Fields and Properties wrappers are always written, even when empty.
      writer.WriteStartElement("Fields");
      foreach (FieldElement field in this.Elements.GetItems(typeof(FieldElement)))
      {
        field.Write(writer);
      }
      writer.WriteEndElement();
      writer.WriteStartElement("Properties");
      foreach (PropertyElement prop in this.Elements.GetItems(typeof(PropertyElement)))
      {
        prop.Write(writer);
      }
      writer.WriteEndElement();
      return;
    }

    protected override void ValidateCore()
    {
      // This must come first, because every check below reads mappedType.
      this.UpdateReflectionData();
      if (this.Parent == null)
      {
        return;
      }
      // Check if invalid type ...
      string message;
      bool hasLowerPriority = false;
      message = null;
      // An assembly that is not mapped leaves the type to the not-found check below.
      if (!hasLowerPriority && this.Assembly.MappedAssembly != null && this.Assembly.MappedAssembly.InvalidTypes.Contains(this.FullName))
      {
        message = String.Format("The type '{0}' is not supported as a persistent type.", FullName);
        hasLowerPriority = true;
      }
      UpdateError(ModelElementError.TypeNotSupported, message, ErrorLevel.FatalError);
      // Check if exists ...
      message = null;
      // Past this check, mappedType is non-null whenever hasLowerPriority is false, so the later
      // checks dereference it freely.
      if (!hasLowerPriority && this.mappedType == null)
      {
        message = String.Format("The type '{0}' could not be found.", FullName);
        hasLowerPriority = true;
      }
      UpdateError(ModelElementError.TypeNotFound, message, ErrorLevel.FatalError);
      // Check the 'IsValueType' attribute for a persistent class ...
      message = null;
      // These two checks reject a class element mapped to a value type and a struct element mapped
      // to a reference type.
      if (!hasLowerPriority && this is ClassElement && this.mappedType.IsValueType)
      {
        message = String.Format("'{0}': the type is a structure (value type).", this.mappedType.FullDisplayName);
        hasLowerPriority = true;
      }
      UpdateError(ModelElementError.TypeClassMapsToStruct, message);
      // Check the 'IsValueType' attribute for a persistent struct ...
      message = null;
      if (!hasLowerPriority && this is StructElement && !this.mappedType.IsValueType)
      {
        message = String.Format("'{0}': the type is a class (reference type).", this.mappedType.FullDisplayName);
        hasLowerPriority = true;
      }
      UpdateError(ModelElementError.TypeStructMapsToClass, message);
      // Validate whether the type has default constructor ...
      message = null;
      // Abstract classes and value types are exempt from the default-constructor requirement.
      if (!hasLowerPriority && this.mappedType.IsClass && !this.mappedType.IsAbstract && !this.mappedType.HasDefaultConstructor)
      {
        message = String.Format("'{0}': must have a default constructor.", this.mappedType.FullDisplayName);
        hasLowerPriority = true;
      }
      UpdateError(ModelElementError.TypeHasNoDefaultConstructor, message);
      // Check if it is an empty struct ...
      message = null;
      // Elements.Count counts fields and properties alike. An empty value type is reported only as
      // a warning.
      if (!hasLowerPriority && this.mappedType.IsValueType && this.Elements.Count == 0)
      {
        message = String.Format("'{0}': must have at least one field or property.", this.mappedType.FullDisplayName);
        hasLowerPriority = true;
      }
      UpdateError(ModelElementError.TypeStructHasNoDataMembers, message, ErrorLevel.Warning);
      return;
    }

    protected const string PropertiesCategory = "Properties";

    [Description("Specifies the access level of the type.")]
    [MergableProperty(false)]
    [Category(PropertiesCategory)]
    public string Access
    {
      get
      {
        if (this.mappedType != null)
        {
          return DisplayManager.GetTypeVisibility(this.mappedType.TypeVisibility);
        }
        return String.Empty;
      }
    }

    [Browsable(false)]
    public AssemblyElement Assembly
    {
      get
      {
        // Reaches the assembly through the parent namespace, so it is null when the parent is not
        // a NamespaceElement.
        NamespaceElement ns = this.Namespace;
        if (ns != null)
        {
          return ns.Assembly;
        }
        return null;
      }
    }

    public override bool CanParent(Type type)
    {
      // Only these exact types match, unlike NamespaceElement.CanParent, which also accepts
      // subclasses.
      return type == typeof(FieldElement) || type == typeof(PropertyElement);
    }

    public override string DisplayName
    {
      get
      {
        // Uses the mapped type's display name once the type has resolved; otherwise it falls back
        // to the base element's name.
        if (this.mappedType != null)
        {
          return this.mappedType.DisplayName;
        }
        return base.DisplayName;
      }
    }

    [Category(PropertiesCategory)]
    [Description("The fully qualified name of the type.")]
    [DisplayName("Full Name")]
    [MergableProperty(false)]
    public string FullName
    {
      get
      {
        // Without a model or parent only Name is returned. An unresolved type is shown as the
        // parent's name plus name, such as "Shop.Order".
        if (this.Model == null || this.Parent == null)
        {
          return this.Name;
        }
        if (this.mappedType == null)
        {
          return this.Parent.Name + "." + this.Name;
        }
        return this.mappedType.FullDisplayName;
      }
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

    [Category(PropertiesCategory)]
    [Description("The interfaces implemented by this type.")]
    public string Implements
    {
      get
      {
        return this.implements;
      }
    }

    [Category(PropertiesCategory)]
    [Description("Defines the way this type participates in inheritance.")]
    [DisplayName("Inheritance Modifier")]
    public string InheritanceModifier_
    {
      get
      {
        if (this.mappedType != null)
        {
          return DisplayManager.GetInheritanceModifier(this.mappedType.InheritanceModifier);
        }
        return String.Empty;
      }
    }

    [Category(PropertiesCategory)]
    [Description("The base type.")]
    public string Inherits
    {
      get
      {
        return this.inherits;
      }
    }

    [Browsable(false)]
    public IMappedType MappedType
    {
      get
      {
        return this.mappedType;
      }
    }

    [Browsable(false)]
    public NamespaceElement Namespace
    {
      get
      {
        return this.Parent as NamespaceElement;
      }
    }

    public override string ToString()
    {
      return this.FullName;
    }

    private TypeElement baseType;
    private string implements;
    private string inherits;
    private IMappedType mappedType;
  }
}

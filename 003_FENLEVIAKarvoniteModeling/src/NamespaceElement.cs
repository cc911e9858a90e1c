/*
 * Model element for a namespace under an assembly element; it holds class and structure elements.
 * OnRead builds child ClassElement and StructElement objects from the Classes and Structures
 * nodes, passing itself as parent. OnWrite always emits both wrapper elements, even when empty.
 * ValidateCore reports a fatal error when the mapped assembly has no namespace of this name. The
 * file also holds the event-args type that carries a ModelElementError.
 */
using System;
using System.ComponentModel;
using System.Xml;

namespace FENLEVIA.Karvonite.Modeling
{
  [DisplayName("Namespace")]
  public sealed class NamespaceElement : ModelElement
  {
    public NamespaceElement(AssemblyElement parent) : base(parent)
    {
      // Only the public constructor adds the element to the model here; the XML-reading
      // constructor does not.
      this.Model.AddElement(this);
    }

    internal NamespaceElement(Model model, AssemblyElement parent, XmlNode node) : base(model, parent, node)
    {
    }

    protected override void OnRead(XmlNode node)
    {
      base.OnRead(node);
      // A node without Classes makes this foreach throw, whereas Structures is optional.
      foreach (XmlNode child in node["Classes"])
      {
        new ClassElement(this.Model, this, child);
      }
      if (node["Structures"] != null)
      {
        foreach (XmlNode child in node["Structures"])
        {
          new StructElement(this.Model, this, child);
        }
      }
      return;
    }

    protected override void OnWrite(XmlWriter writer)
    {
      base.OnWrite(writer);
      writer.WriteStartElement("Classes");
      foreach (ClassElement child in this.Elements.GetItems(typeof(ClassElement)))
      {
        child.Write(writer);
      }
      writer.WriteEndElement();
      writer.WriteStartElement("Structures");
      foreach (StructElement child in this.Elements.GetItems(typeof(StructElement)))
      {
        child.Write(writer);
      }
      writer.WriteEndElement();
      return;
    }

    protected override bool PerformDefaultRegistration
    {
      get
      {
        return false;
      }
    }

    protected override void ValidateCore()
    {
      if (this.Parent == null)
      {
        return;
      }
      // Check if namespace exists ...
      string message = null;
      // With no mapped assembly the message stays null, so no error is raised.
      if (this.Assembly.MappedAssembly != null)
      {
        if (!this.Assembly.MappedAssembly.Namespaces.Contains(this.Name))
        {
          message = String.Format("The namespace '{0}' does not exist in the assembly.", Name);
        }
      }
      UpdateError(ModelElementError.NamespaceNotFound, message, ErrorLevel.FatalError);
      return;
    }

    [Browsable(false)]
    public AssemblyElement Assembly
    {
      get
      {
        return this.Parent as AssemblyElement;
      }
    }

    public override bool CanParent(Type type)
    {
      // Accepts TypeElement and any subclass, so both classes and structures.
      return typeof(TypeElement).IsAssignableFrom(type);
    }
  }

  public class ModelElementErrorEventArgs : EventArgs
  {
    internal ModelElementErrorEventArgs(ModelElementError error)
    {
      this.error = error;
    }

    public ModelElementError Error
    {
      get
      {
        return this.error;
      }
    }

    private ModelElementError error;
  }
}

/*
 * Represents one assembly file in the modelling tree. A new element takes its name from the file
 * and maps it at once; one read from a model file restores its path and namespaces and is mapped
 * later, when Model.Refresh runs. OnWrite and OnRead mirror each other: a Path attribute plus a
 * Namespaces element holding the namespace children. ValidateCore turns the path and mapping
 * results into fatal errors, and Model.Validate stops below an element that has one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Xml;

namespace FENLEVIA.Karvonite.Modeling
{
  /// <summary>
  /// The top-level element for one assembly file, named after the file and mapped with the Mapper.
  /// An assembly that cannot be mapped keeps its namespaces and reports why.
  /// </summary>
  [DisplayName("Assembly")]
  public sealed class AssemblyElement : ModelElement
  {
    /// <summary>
    /// For "lib\Orders.dll" the name is "Orders"; the path is made absolute so FindAssembly can
    /// compare it with another full path.
    /// </summary>
    internal AssemblyElement(Model model, string path) : base(model, null, model.NewId(), System.IO.Path.GetFileNameWithoutExtension(path))
    {
      this.path = System.IO.Path.GetFullPath(path);
      this.Map();
    }

    /// <summary>
    /// Does not map the file, so MappedAssembly stays null until Map is called.
    /// </summary>
    internal AssemblyElement(Model model, XmlNode node) : base(model, null, node)
    {
    }

    /// <summary>
    /// Maps the file in a separate application domain, which is unloaded afterwards, so the file
    /// is read anew each time and stays free. The results cross the boundary by value.
    /// </summary>
    internal void Map()
    {
      AppDomain domain = AppDomain.CreateDomain("Mapper", null, AppDomain.CurrentDomain.SetupInformation);
      // If Load throws, the domain is still unloaded and the earlier mapping and references are
      // kept.
      try
      {
        Mapper mapper = (Mapper)domain.CreateInstanceAndUnwrap(typeof(Mapper).Assembly.FullName, typeof(Mapper).FullName);
        mapper.Load(this.path, DisplayManager.Language, new List<string>(this.Model.ReferencePaths));
        this.mappedAssembly = mapper.MappedAssembly;
        this.references = new List<AssemblyReference>(mapper.References);
      }
      finally
      {
        AppDomain.Unload(domain);
      }
      return;
    }

    protected override void OnRead(XmlNode node)
    {
      base.OnRead(node);
      this.path = node.Attributes["Path"].Value;
      // Each child node under Namespaces becomes a NamespaceElement with this assembly as its
      // parent.
      foreach (XmlNode child in node["Namespaces"])
      {
        new NamespaceElement(this.Model, this, child);
      }
      return;
    }

    protected override void OnWrite(XmlWriter writer)
    {
      base.OnWrite(writer);
      writer.WriteAttributeString("Path", this.path);
      writer.WriteStartElement("Namespaces");
      foreach (NamespaceElement child in this.Elements.GetItems(typeof(NamespaceElement)))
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
      string message = null;
      // Both errors are updated on every call, with a null message when their condition does not
      // hold; a missing file gets only AssemblyNotFound, since the mapping check needs the file to
      // exist.
      if (!File.Exists(this.path))
      {
        message = String.Format("The assembly file '{0}' could not be found.", this.path);
      }
      this.UpdateError(ModelElementError.AssemblyNotFound, message, ErrorLevel.FatalError);
      message = null;
      if (File.Exists(this.path) && this.mappedAssembly == null)
      {
        message = String.Format("The assembly file '{0}' could not be mapped.", this.path);
      }
      this.UpdateError(ModelElementError.AssemblyCannotBeMapped, message, ErrorLevel.FatalError);
      return;
    }

    /// <summary>
    /// True for NamespaceElement and for any type it derives from, so only namespaces are accepted
    /// as children.
    /// </summary>
    public override bool CanParent(Type type)
    {
      return type.IsAssignableFrom(typeof(NamespaceElement));
    }

    [Browsable(false)]
    public IMappedAssembly MappedAssembly
    {
      get
      {
        return this.mappedAssembly;
      }
    }

    [Description("Location of the assembly file.")]
    [ReadOnly(true)]
    public string Path
    {
      get
      {
        return this.path;
      }
    }

    [Browsable(false)]
    public IEnumerable<AssemblyReference> References
    {
      get
      {
        return this.references;
      }
    }

    private IMappedAssembly mappedAssembly;
    private string path;
    /// <summary>
    /// Starts empty, so References yields an empty sequence for an element read from XML before it
    /// is mapped.
    /// </summary>
    private List<AssemblyReference> references = new List<AssemblyReference>();
  }
}

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Xml;

using MP.UndoSystem;

namespace FENLEVIA.Karvonite.Modeling
{
  /// <summary>
  /// A persistence model: the mapped assemblies with the namespaces, classes, structures, fields
  /// and properties chosen for persistence. Every change is validated, tells its event and is one
  /// undoable step; Save writes the file that the runtime reads.
  /// </summary>
  public sealed class Model
  {
    public const string DefaultExtension = "kvtmodel";
    private const string Version = "4.0";

    public Model() : this(null, ModelFileMode.Create)
    {
    }

    private Model(string fileName, ModelFileMode mode)
    {
      this.undoEngine.Executed += delegate
      {
        this.OnModelChanged();
        this.Raise(this.Undone, EventArgs.Empty);
      };
      this.referencePaths.CollectionChanged += this.OnReferencePathsChanged;
      if (mode == ModelFileMode.Create)
      {
        this.guid = Guid.NewGuid();
        return;
      }
      XmlDocument document = new XmlDocument();
      document.XmlResolver = null;
      document.Load(fileName);
      XmlElement root = document.DocumentElement;
      this.loading = true;
      try
      {
        this.guid = XmlConvert.ToGuid(root.Attributes["Guid"].Value);
        this.evolution = XmlConvert.ToInt32(root.Attributes["Evolution"].Value);
        this.nextId = XmlConvert.ToInt32(root.Attributes["NextId"].Value);
        foreach (XmlNode node in root["ReferencePaths"])
        {
          this.referencePaths.Add(node.InnerText);
        }
        foreach (XmlNode node in root["Assemblies"])
        {
          new AssemblyElement(this, node);
        }
      }
      finally
      {
        this.loading = false;
      }
      this.fileName = fileName;
      this.Refresh();
      this.Raise(this.Loaded, EventArgs.Empty);
    }

    private void OnReferencePathsChanged(object sender, EventArgs e)
    {
      if (this.loading)
      {
        return;
      }
      this.modified = true;
      this.Refresh();
      return;
    }

    /// <summary>
    /// Reads a model file with the designer's state kept in it, maps its assemblies and validates.
    /// </summary>
    public static Model Open(string fileName)
    {
      return new Model(fileName, ModelFileMode.Open);
    }

    public event EventHandler<ModelElementEventArgs> ElementAdded;
    public event EventHandler<ModelElementEventArgs> ElementParentChanged;
    public event EventHandler<ModelElementEventArgs> ElementPropertyChanged;
    public event EventHandler<ModelElementEventArgs> ElementRemoved;
    public event EventHandler<ModelElementNameChangedEventArgs> ElementNameChanged;
    public event EventHandler<ModelElementErrorEventArgs> ErrorAdded;
    public event EventHandler<ModelElementErrorEventArgs> ErrorRemoved;
    /// <summary>
    /// Raised after the changes of a step, once validated.
    /// </summary>
    public event EventHandler Changed;
    public event EventHandler Loaded;
    public event EventHandler Refreshed;
    /// <summary>
    /// Raised after a step was undone or redone.
    /// </summary>
    public event EventHandler Undone;

    /// <summary>
    /// Adds the assembly file, with all its namespaces if asked, as one step.
    /// </summary>
    public AssemblyElement AddNewAssembly(string fileName, bool includeNamespaces)
    {
      this.undoEngine.BeginUndoScope(String.Format("Add Assembly '{0}'", Path.GetFileName(fileName)));
      this.SuspendValidation();
      try
      {
        AssemblyElement assembly = new AssemblyElement(this, fileName);
        this.AddElement(assembly);
        if (includeNamespaces && assembly.MappedAssembly != null)
        {
          foreach (string name in assembly.MappedAssembly.Namespaces)
          {
            this.AddNewNamespace(assembly, name);
          }
        }
        return assembly;
      }
      finally
      {
        this.ResumeValidation();
        this.undoEngine.EndUndoScope();
      }
    }

    public NamespaceElement AddNewNamespace(AssemblyElement assembly, string name)
    {
      return this.AddNew(assembly, name, delegate { return new NamespaceElement(assembly); });
    }

    public ClassElement AddNewClass(NamespaceElement ns, string name)
    {
      return this.AddNew(ns, name, delegate { return new ClassElement(ns); });
    }

    public StructElement AddNewStructure(NamespaceElement ns, string name)
    {
      return this.AddNew(ns, name, delegate { return new StructElement(ns); });
    }

    public FieldElement AddNewField(TypeElement type, string name)
    {
      return this.AddNew(type, name, delegate { return new FieldElement(type); });
    }

    public PropertyElement AddNewProperty(TypeElement type, string name)
    {
      return this.AddNew(type, name, delegate { return new PropertyElement(type); });
    }

    private T AddNew<T>(ModelElement parent, string name, Func<T> create) where T : ModelElement
    {
      CheckName(parent, null, name, typeof(T) == typeof(NamespaceElement));
      this.undoEngine.BeginUndoScope(String.Format("Add {0} '{1}'", ModelElement.GetKind(typeof(T)), name));
      this.SuspendValidation();
      try
      {
        T element = create();
        element.Name = name;
        return element;
      }
      finally
      {
        this.ResumeValidation();
        this.undoEngine.EndUndoScope();
      }
    }

    /// <summary>
    /// Makes the element part of the model: it joins its parent's elements, or the model's
    /// assemblies when it has no parent.
    /// </summary>
    public void AddElement(ModelElement element)
    {
      if (element.Parent != null)
      {
        element.Parent.Elements.Add(element);
      }
      else
      {
        this.Join(element);
      }
      return;
    }

    /// <summary>
    /// Replaces a property with a field of the type that keeps its id, as one step.
    /// </summary>
    public FieldElement PromoteToField(PropertyElement property, string fieldName)
    {
      return this.Promote(property, fieldName, delegate(TypeElement type, int id) { return new FieldElement(type, id, fieldName); });
    }

    public PropertyElement PromoteToProperty(FieldElement field, string propertyName)
    {
      return this.Promote(field, propertyName, delegate(TypeElement type, int id) { return new PropertyElement(type, id, propertyName); });
    }

    private T Promote<T>(ModelElement member, string name, Func<TypeElement, int, T> create) where T : ModelElement
    {
      TypeElement type = (TypeElement)member.Parent;
      CheckName(type, member, name, false);
      this.undoEngine.BeginUndoScope(String.Format("Promote {0} '{1}' to {2} '{3}'", member.Kind, member.Name, ModelElement.GetKind(typeof(T)), name));
      this.SuspendValidation();
      try
      {
        member.Delete();
        return create(type, member.Id);
      }
      finally
      {
        this.ResumeValidation();
        this.undoEngine.EndUndoScope();
      }
    }

    /// <summary>
    /// The assembly added from this file, or null.
    /// </summary>
    public AssemblyElement FindAssembly(string fileName)
    {
      string path = Path.GetFullPath(fileName);
      foreach (AssemblyElement assembly in this.assemblies)
      {
        if (String.Equals(assembly.Path, path, StringComparison.OrdinalIgnoreCase))
        {
          return assembly;
        }
      }
      return null;
    }

    public ModelElement FindElement(int id)
    {
      ModelElement element;
      this.elementsById.TryGetValue(id, out element);
      return element;
    }

    public TypeElement FindTypeElement(IReflectedType type)
    {
      return this.FindTypeElement(type.FullName, type.AssemblyName);
    }

    /// <summary>
    /// The class or structure modelled for the type of this full name in the assembly of this
    /// simple name, or null.
    /// </summary>
    public TypeElement FindTypeElement(string fullName, string assemblyName)
    {
      foreach (TypeElement element in this.GetElements(typeof(TypeElement)))
      {
        if (element.Assembly.Name == assemblyName && element.Namespace.Name + "." + element.NameKey == fullName)
        {
          return element;
        }
      }
      return null;
    }

    /// <summary>
    /// The elements of the type (subtypes included) in tree order, from the assemblies down.
    /// </summary>
    public IEnumerable<ModelElement> GetElements(Type type)
    {
      List<ModelElement> list = new List<ModelElement>();
      foreach (AssemblyElement assembly in this.assemblies)
      {
        Collect(assembly, type, list);
      }
      return list;
    }

    private static void Collect(ModelElement element, Type type, List<ModelElement> list)
    {
      if (type.IsInstanceOfType(element))
      {
        list.Add(element);
      }
      if (!element.Leaf)
      {
        foreach (ModelElement child in element.Elements)
        {
          Collect(child, type, list);
        }
      }
      return;
    }

    /// <summary>
    /// The runtime's rules for a field's type: see IsValidType.
    /// </summary>
    public bool IsValidFieldType(IMappedField field)
    {
      return this.IsValidType(field.FieldType);
    }

    public bool IsValidPropertyType(IMappedProperty property)
    {
      return this.IsValidType(property.PropertyType);
    }

    /// <summary>
    /// As the runtime's PersistentDataMember: an enumeration or predefined type; a class or
    /// structure the model holds as such; or a dictionary or collection whose items are valid.
    /// </summary>
    private bool IsValidType(IReflectedType type)
    {
      if (type.IsEnum || type.IsPredefined)
      {
        return true;
      }
      if ((type.IsValueType || type.IsClass) && !type.IsGenericType && !type.IsArray)
      {
        return this.IsModelled(type);
      }
      if (type.IsDictionary)
      {
        return this.IsValidItemType(type.DictionaryKeyType) && this.IsValidItemType(type.DictionaryValueType);
      }
      if (type.IsCollection || type.IsArray)
      {
        return this.IsValidItemType(type.CollectionItemType);
      }
      return false;
    }

    /// <summary>
    /// As the runtime's CollectionItemInfo: a predefined type, an enumeration, or a modelled class
    /// or structure.
    /// </summary>
    private bool IsValidItemType(IReflectedType type)
    {
      return type.IsPredefined || type.IsEnum || this.IsModelled(type);
    }

    private bool IsModelled(IReflectedType type)
    {
      TypeElement element = this.FindTypeElement(type);
      return type.IsClass ? element is ClassElement : element is StructElement;
    }

    /// <summary>
    /// Maps every assembly again and validates the whole model.
    /// </summary>
    public void Refresh()
    {
      foreach (AssemblyElement assembly in this.assemblies)
      {
        assembly.Map();
      }
      this.Validate();
      this.Raise(this.Refreshed, EventArgs.Empty);
      return;
    }

    /// <summary>
    /// Writes the model file (and the designer's state beside it) and makes it the model's file.
    /// </summary>
    public void Save(string fileName)
    {
      ModelElementErrorCollection errors = this.Errors;
      XmlWriterSettings settings = new XmlWriterSettings();
      settings.Indent = true;
      using (XmlWriter writer = XmlWriter.Create(fileName, settings))
      {
        writer.WriteStartDocument();
        writer.WriteStartElement("PersistenceModel");
        writer.WriteAttributeString("IsValid", XmlConvert.ToString(!errors.HasErrors && !errors.HasFatalErrors));
        writer.WriteAttributeString("Version", Version);
        writer.WriteAttributeString("Guid", XmlConvert.ToString(this.guid));
        writer.WriteAttributeString("Evolution", XmlConvert.ToString(this.evolution));
        writer.WriteAttributeString("NextId", XmlConvert.ToString(this.nextId));
        writer.WriteStartElement("ReferencePaths");
        foreach (string path in this.referencePaths)
        {
          writer.WriteElementString("Path", path);
        }
        writer.WriteEndElement();
        writer.WriteStartElement("Assemblies");
        foreach (AssemblyElement assembly in this.assemblies)
        {
          assembly.Write(writer);
        }
        writer.WriteEndElement();
        writer.WriteEndElement();
      }
      this.fileName = fileName;
      this.modified = false;
      return;
    }

    /// <summary>
    /// Validation is suspended until as many ResumeValidation calls have been made.
    /// </summary>
    public void SuspendValidation()
    {
      ++this.suspendCount;
      return;
    }

    public void ResumeValidation()
    {
      if (--this.suspendCount == 0)
      {
        this.Validate();
        this.Raise(this.Changed, EventArgs.Empty);
      }
      return;
    }

    /// <summary>
    /// Validates from the assemblies down, but not below an element with a fatal error, which
    /// already tells what is wrong there.
    /// </summary>
    private void Validate()
    {
      if (this.suspendCount > 0 || this.loading)
      {
        return;
      }
      foreach (AssemblyElement assembly in this.assemblies)
      {
        Validate(assembly);
      }
      return;
    }

    private static void Validate(ModelElement element)
    {
      element.Validate();
      if (!element.Errors.HasFatalErrors)
      {
        foreach (ModelElement child in element.Elements)
        {
          Validate(child);
        }
      }
      return;
    }

    /// <summary>
    /// Throws InvalidNameException for a name that NameService rejects (each dotted part, for a
    /// namespace) or that another child of the parent has.
    /// </summary>
    internal static void CheckName(ModelElement parent, ModelElement element, string name, bool dotted)
    {
      foreach (string part in dotted ? name.Split('.') : new string[] { name })
      {
        if (!NameService.IsValidName(part))
        {
          throw new InvalidNameException(String.Format("'{0}' is not a valid name.", name));
        }
      }
      ModelElement sibling = parent == null ? null : parent.Elements.Find(name);
      if (sibling != null && sibling != element)
      {
        throw new InvalidNameException(String.Format("An element named '{0}' already exists.", name));
      }
      return;
    }

    internal int NewId()
    {
      return this.nextId++;
    }

    /// <summary>
    /// Records a change as an undo step, or as part of the open undo scope.
    /// </summary>
    internal void Record(string name, Action undo, Action redo)
    {
      this.undoEngine.Add(name, undo, redo);
      return;
    }

    private bool IsRegistered(ModelElement element)
    {
      return this.FindElement(element.Id) == element;
    }

    /// <summary>
    /// Called when an element joins a parent's elements: a registered element has moved, another
    /// one is new to the model.
    /// </summary>
    internal void OnElementAttached(ModelElement element)
    {
      if (!this.IsRegistered(element))
      {
        this.Join(element);
        return;
      }
      ModelElement parent = element.Parent;
      this.Raise(this.ElementParentChanged, new ModelElementEventArgs(element));
      this.Record(String.Format("Move {0} '{1}'", element.Kind, element.Name),
        delegate { parent.Elements.Remove(element); }, delegate { parent.Elements.Add(element); });
      this.OnModelChanged();
      return;
    }

    /// <summary>
    /// Called when an element leaves a parent's elements; a deleted one is no longer registered.
    /// </summary>
    internal void OnElementDetached(ModelElement element, ModelElement oldParent)
    {
      if (!this.IsRegistered(element))
      {
        return;
      }
      this.Raise(this.ElementParentChanged, new ModelElementEventArgs(element));
      this.Record(String.Format("Move {0} '{1}'", element.Kind, element.Name),
        delegate { oldParent.Elements.Add(element); }, delegate { oldParent.Elements.Remove(element); });
      this.OnModelChanged();
      return;
    }

    private void Join(ModelElement element)
    {
      this.Register(element);
      if (element.Parent == null)
      {
        this.assemblies.Add((AssemblyElement)element);
      }
      if (this.loading)
      {
        return;
      }
      ModelElement parent = element.Parent;
      this.Raise(this.ElementAdded, new ModelElementEventArgs(element));
      this.Record(String.Format("Add {0} '{1}'", element.Kind, element.Name),
        delegate { this.RemoveElement(element); }, delegate { this.Attach(element, parent); });
      this.OnModelChanged();
      return;
    }

    private void Attach(ModelElement element, ModelElement parent)
    {
      if (parent != null)
      {
        parent.Elements.Add(element);
      }
      else
      {
        this.Join(element);
      }
      return;
    }

    /// <summary>
    /// Registers the element and what it holds by id; an id that another element holds throws.
    /// </summary>
    private void Register(ModelElement element)
    {
      if (!this.IsRegistered(element))
      {
        this.elementsById.Add(element.Id, element);
        this.nextId = Math.Max(this.nextId, element.Id + 1);
      }
      foreach (ModelElement child in element.Elements)
      {
        this.Register(child);
      }
      return;
    }

    /// <summary>
    /// Removes the element with what it holds: their errors first, then the element from its
    /// parent, then ElementRemoved.
    /// </summary>
    internal void RemoveElement(ModelElement element)
    {
      ModelElement parent = element.Parent;
      this.Unregister(element);
      if (parent != null)
      {
        parent.Elements.Remove(element);
      }
      else
      {
        this.assemblies.Remove((AssemblyElement)element);
      }
      this.Raise(this.ElementRemoved, new ModelElementEventArgs(element));
      this.Record(String.Format("Delete {0} '{1}'", element.Kind, element.Name),
        delegate { this.Attach(element, parent); }, delegate { this.RemoveElement(element); });
      this.OnModelChanged();
      return;
    }

    private void Unregister(ModelElement element)
    {
      foreach (ModelElement child in element.Elements)
      {
        this.Unregister(child);
      }
      foreach (ModelElementError error in new List<ModelElementError>(element.Errors))
      {
        element.Errors.Remove(error);
        this.OnErrorRemoved(error);
      }
      this.elementsById.Remove(element.Id);
      return;
    }

    internal void OnElementNameChanged(ModelElement element, string oldName)
    {
      this.Raise(this.ElementNameChanged, new ModelElementNameChangedEventArgs(element, oldName));
      this.OnModelChanged();
      return;
    }

    internal void OnElementPropertyChanged(ModelElement element)
    {
      this.Raise(this.ElementPropertyChanged, new ModelElementEventArgs(element));
      this.OnModelChanged();
      return;
    }

    internal void OnErrorAdded(ModelElementError error)
    {
      this.Raise(this.ErrorAdded, new ModelElementErrorEventArgs(error));
      return;
    }

    internal void OnErrorRemoved(ModelElementError error)
    {
      this.Raise(this.ErrorRemoved, new ModelElementErrorEventArgs(error));
      return;
    }

    /// <summary>
    /// Marks the model modified and, unless validation is suspended, validates and tells Changed.
    /// </summary>
    private void OnModelChanged()
    {
      this.modified = true;
      if (this.suspendCount > 0)
      {
        return;
      }
      this.Validate();
      this.Raise(this.Changed, EventArgs.Empty);
      return;
    }

    private void Raise<T>(EventHandler<T> handler, T e) where T : EventArgs
    {
      if (handler != null)
      {
        handler(this, e);
      }
      return;
    }

    private void Raise(EventHandler handler, EventArgs e)
    {
      if (handler != null)
      {
        handler(this, e);
      }
      return;
    }

    /// <summary>
    /// All errors of the elements in the model.
    /// </summary>
    [Browsable(false)]
    public ModelElementErrorCollection Errors
    {
      get
      {
        List<ModelElementError> errors = new List<ModelElementError>();
        foreach (ModelElement element in this.GetElements(typeof(ModelElement)))
        {
          errors.AddRange(element.Errors);
        }
        return new ModelElementErrorCollection(errors);
      }
    }

    /// <summary>
    /// Null until the model is saved or opened.
    /// </summary>
    public string FileName
    {
      get
      {
        return this.fileName;
      }
    }

    [Browsable(false)]
    public bool Modified
    {
      get
      {
        return this.modified;
      }
    }

    /// <summary>
    /// Folders searched for the assemblies' references. A change marks the model modified and
    /// refreshes it.
    /// </summary>
    public IList<string> ReferencePaths
    {
      get
      {
        return this.referencePaths;
      }
    }

    [Browsable(false)]
    public UndoEngine UndoEngine
    {
      get
      {
        return this.undoEngine;
      }
    }

    private readonly List<AssemblyElement> assemblies = new List<AssemblyElement>();
    private readonly Dictionary<int, ModelElement> elementsById = new Dictionary<int, ModelElement>();
    private int evolution = 1;
    private string fileName;
    private Guid guid;
    private bool loading;
    private bool modified;
    private int nextId = 1;
    private readonly ObservableCollection<string> referencePaths = new ObservableCollection<string>();
    private int suspendCount;
    private readonly UndoEngine undoEngine = new UndoEngine();
  }
}

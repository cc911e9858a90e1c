using System;
using System.ComponentModel;
using System.Reflection;
using System.Xml;

namespace FENLEVIA.Karvonite.Modeling
{
  /// <summary>
  /// Base of every element of a persistence model: an id unique in the model, a name unique among
  /// its siblings, child elements, and the errors its validation found.
  /// </summary>
  public abstract class ModelElement
  {
    /// <summary>
    /// A new element with a fresh id and the first free default name, e.g. "Field1".
    /// </summary>
    internal ModelElement(ModelElement parent) : this(parent, parent.Model.NewId(), null)
    {
    }

    /// <summary>
    /// Keeps the given id, so a promoted member stays the same member to the libraries.
    /// </summary>
    internal ModelElement(ModelElement parent, int id, string name) : this(parent.Model, parent, id, name)
    {
    }

    internal ModelElement(Model model, ModelElement parent, int id, string name)
    {
      this.model = model;
      this.elements = new ModelElementCollection(this.OnChildAdded, this.OnChildRemoved);
      this.parent = parent;
      this.id = id;
      this.name = name ?? NameService.CreateName(parent.Elements, this.TagName);
      if (this.PerformDefaultRegistration)
      {
        model.AddElement(this);
      }
    }

    /// <summary>
    /// Reads the element from its node, then joins the parent (or the model, for a top-level
    /// element).
    /// </summary>
    internal ModelElement(Model model, ModelElement parent, XmlNode node)
    {
      this.model = model;
      this.elements = new ModelElementCollection(this.OnChildAdded, this.OnChildRemoved);
      this.OnRead(node);
      this.parent = parent;
      model.AddElement(this);
    }

    private void OnChildAdded(ModelElement child)
    {
      child.parent = this;
      this.model.OnElementAttached(child);
    }

    private void OnChildRemoved(ModelElement child)
    {
      child.parent = null;
      this.model.OnElementDetached(child, this);
    }

    /// <summary>
    /// The fields the concrete class declares, which hold its own properties.
    /// </summary>
    private FieldInfo[] GetStateFields()
    {
      return this.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
    }

    private object[] GetState()
    {
      FieldInfo[] fields = this.GetStateFields();
      object[] state = new object[fields.Length];
      for (int i = 0; i < fields.Length; ++i)
      {
        state[i] = fields[i].GetValue(this);
      }
      return state;
    }

    private void SetName(string newName)
    {
      string oldName = this.name;
      this.name = newName;
      this.model.OnElementNameChanged(this, oldName);
      return;
    }

    private void SetState(object[] state)
    {
      FieldInfo[] fields = this.GetStateFields();
      for (int i = 0; i < fields.Length; ++i)
      {
        fields[i].SetValue(this, state[i]);
      }
      this.model.OnElementPropertyChanged(this);
      return;
    }

    /// <summary>
    /// Starts a change of one of the element's own properties, recorded as one undo step.
    /// </summary>
    protected void BeginChangeProperty(string propertyName)
    {
      this.model.UndoEngine.BeginUndoScope(propertyName);
      this.stateBeforeChange = this.GetState();
      return;
    }

    protected void EndChangeProperty()
    {
      object[] before = this.stateBeforeChange;
      object[] after = this.GetState();
      this.stateBeforeChange = null;
      this.model.Record(null, delegate { this.SetState(before); }, delegate { this.SetState(after); });
      this.model.OnElementPropertyChanged(this);
      this.model.UndoEngine.EndUndoScope();
      return;
    }

    public virtual bool CanParent(Type type)
    {
      return false;
    }

    public bool CanParent(ModelElement element)
    {
      return this.CanParent(element.GetType());
    }

    /// <summary>
    /// Removes the element and all it holds from the model, as one undo step.
    /// </summary>
    public void Delete()
    {
      this.model.RemoveElement(this);
      return;
    }

    /// <summary>
    /// Lets a subclass adjust a name before it is checked and set.
    /// </summary>
    protected virtual string OnFormatName(string name)
    {
      return name;
    }

    private static bool ReadFlag(XmlNode node, string name)
    {
      XmlAttribute attribute = node.Attributes[name];
      return attribute != null && XmlConvert.ToBoolean(attribute.Value);
    }

    protected virtual void OnRead(XmlNode node)
    {
      this.id = XmlConvert.ToInt32(node.Attributes["Id"].Value);
      this.name = node.Attributes["Name"].Value;
      this.expanded = ReadFlag(node, "Expanded");
      this.selected = ReadFlag(node, "Selected");
      return;
    }

    /// <summary>
    /// Writes attributes only, so subclasses can add their own after it.
    /// </summary>
    protected virtual void OnWrite(XmlWriter writer)
    {
      writer.WriteAttributeString("Id", XmlConvert.ToString(this.id));
      writer.WriteAttributeString("Name", this.name);
      if (this.expanded)
      {
        writer.WriteAttributeString("Expanded", "true");
      }
      if (this.selected)
      {
        writer.WriteAttributeString("Selected", "true");
      }
      return;
    }

    protected void UpdateError(int errorNumber, string message)
    {
      this.UpdateError(errorNumber, message, ErrorLevel.Error);
      return;
    }

    /// <summary>
    /// Adds, rewords or (for a null message) clears the error with this number.
    /// </summary>
    protected void UpdateError(int errorNumber, string message, ErrorLevel errorLevel)
    {
      ModelElementError error = this.errors.GetError(errorNumber);
      if (message == null)
      {
        if (error != null)
        {
          this.errors.Remove(error);
          this.model.OnErrorRemoved(error);
        }
      }
      else if (error == null)
      {
        error = new ModelElementError(errorNumber, errorLevel, message, this.id);
        this.errors.Add(error);
        this.model.OnErrorAdded(error);
      }
      else if (error.Message != message)
      {
        error.Message = message;
        this.model.OnErrorAdded(error);
      }
      return;
    }

    internal void Validate()
    {
      this.ValidateCore();
      return;
    }

    protected virtual void ValidateCore()
    {
      return;
    }

    internal void Write(XmlWriter writer)
    {
      writer.WriteStartElement(this.TagName);
      this.OnWrite(writer);
      writer.WriteEndElement();
      return;
    }

    [Browsable(false)]
    public virtual string DisplayName
    {
      get
      {
        return this.Name;
      }
    }

    [Browsable(false)]
    public ModelElementCollection Elements
    {
      get
      {
        return this.elements;
      }
    }

    [Browsable(false)]
    public ModelElementErrorCollection Errors
    {
      get
      {
        return this.errors;
      }
    }

    /// <summary>
    /// Whether the element's node is open in the model view; kept in the model file.
    /// </summary>
    [Browsable(false)]
    public bool Expanded
    {
      get
      {
        return this.expanded;
      }
      set
      {
        this.expanded = value;
      }
    }

    [Browsable(false)]
    public virtual int Id
    {
      get
      {
        return this.id;
      }
    }

    /// <summary>
    /// The class's DisplayName attribute, e.g. "Persistent Class".
    /// </summary>
    [Browsable(false)]
    public string Kind
    {
      get
      {
        return GetKind(this.GetType());
      }
    }

    internal static string GetKind(Type type)
    {
      DisplayNameAttribute attribute = (DisplayNameAttribute)Attribute.GetCustomAttribute(type, typeof(DisplayNameAttribute));
      return attribute == null ? type.Name : attribute.DisplayName;
    }

    /// <summary>
    /// Fields and properties hold no elements.
    /// </summary>
    internal virtual bool Leaf
    {
      get
      {
        return false;
      }
    }

    [Browsable(false)]
    public Model Model
    {
      get
      {
        return this.model;
      }
    }

    /// <summary>
    /// Setting a name that NameService rejects (each dotted part, for a namespace) or that a
    /// sibling already has throws InvalidNameException; null (a cancelled edit) changes nothing.
    /// </summary>
    [Description("The name of the element.")]
    public string Name
    {
      get
      {
        return this.name;
      }
      set
      {
        if (value == null)
        {
          return;
        }
        value = this.OnFormatName(value);
        if (value == this.name)
        {
          return;
        }
        Model.CheckName(this.parent, this, value, this is NamespaceElement);
        string oldName = this.name;
        string newName = value;
        this.SetName(newName);
        this.model.Record(String.Format("Rename {0} '{1}' to '{2}'", this.Kind, oldName, newName),
          delegate { this.SetName(oldName); }, delegate { this.SetName(newName); });
        return;
      }
    }

    /// <summary>
    /// The name as stored, by which siblings are looked up.
    /// </summary>
    [Browsable(false)]
    public string NameKey
    {
      get
      {
        return this.name;
      }
    }

    [Browsable(false)]
    public ModelElement Parent
    {
      get
      {
        return this.parent;
      }
    }

    /// <summary>
    /// False for elements that join the model themselves, after their own constructor.
    /// </summary>
    protected virtual bool PerformDefaultRegistration
    {
      get
      {
        return true;
      }
    }

    /// <summary>
    /// Whether the element is the one selected in the model view; kept in the model file.
    /// </summary>
    [Browsable(false)]
    public bool Selected
    {
      get
      {
        return this.selected;
      }
      set
      {
        this.selected = value;
      }
    }

    /// <summary>
    /// The XML element name and default name prefix: "Class", "Structure", "Field", ...
    /// </summary>
    internal string TagName
    {
      get
      {
        return this is StructElement ? "Structure" : this.GetType().Name.Replace("Element", String.Empty);
      }
    }

    private string name;
    private readonly ModelElementCollection elements;
    private readonly ModelElementErrorCollection errors = new ModelElementErrorCollection();
    private bool expanded;
    private int id;
    private readonly Model model;
    private ModelElement parent;
    private bool selected;
    private object[] stateBeforeChange;
  }
}

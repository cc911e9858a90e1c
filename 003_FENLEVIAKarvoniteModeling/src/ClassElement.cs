/*
 * Model element for a persistent class. It adds a change-tracking mode to what TypeElement already
 * reads, writes and validates. OnRead and OnWrite round-trip the mode as a ChangeTrackingMode XML
 * attribute, and the ChangeTracking setter wraps each real change in a
 * BeginChangeProperty/EndChangeProperty pair.
 */
using System;
using System.ComponentModel;
using System.Xml;

using FENLEVIA.Karvonite.PersistenceBoundaries;

namespace FENLEVIA.Karvonite.Modeling
{
  [DisplayName("Persistent Class")]
  public sealed class ClassElement : TypeElement
  {
    public ClassElement(NamespaceElement parent) : base(parent)
    {
    }

    internal ClassElement(Model model, NamespaceElement parent, XmlNode node) : base(model, parent, node)
    {
    }

    protected override void OnRead(XmlNode node)
    {
      base.OnRead(node);
      // Without the attribute the field keeps its default value. A value that names no
      // ChangeTrackingMode member makes Enum.Parse throw.
      XmlAttribute attribute = node.Attributes["ChangeTrackingMode"];
      if (attribute != null)
      {
        this.changeTrackingMode = (ChangeTrackingMode)Enum.Parse(typeof(ChangeTrackingMode), attribute.Value);
      }
      return;
    }

    protected override void OnWrite(XmlWriter writer)
    {
      // The attribute must be written before base.OnWrite, because TypeElement.OnWrite emits child
      // elements, and XmlWriter needs attributes before any child content.
      writer.WriteAttributeString("ChangeTrackingMode", this.ChangeTracking.ToString());
      base.OnWrite(writer);
      return;
    }

    private const string BehaviorCategory = "Behavior";

    [DisplayName("Change Tracking")]
    [Description("Indicates which method will be used to track object changes.")]
    [DefaultValue(ChangeTrackingMode.Default)]
    [Category(BehaviorCategory)]
    public ChangeTrackingMode ChangeTracking
    {
      get
      {
        return this.changeTrackingMode;
      }
      set
      {
        // Assigning the current value again records no change.
        if (value != this.ChangeTracking)
        {
          this.BeginChangeProperty("Change Tracking Mode");
          this.changeTrackingMode = value;
          this.EndChangeProperty();
        }
        return;
      }
    }

    private ChangeTrackingMode changeTrackingMode;
  }
}

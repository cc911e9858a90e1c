/*
 * Model element for a persistent structure. All reading, writing and validation come from
 * TypeElement, whose checks require that the mapped type is a value type.
 */
using System.ComponentModel;
using System.Xml;

namespace FENLEVIA.Karvonite.Modeling
{
  [DisplayName("Persistent Structure")]
  public sealed class StructElement : TypeElement
  {
    public StructElement(NamespaceElement parent) : base(parent)
    {
    }

    internal StructElement(Model model, NamespaceElement parent, XmlNode node) : base(model, parent, node)
    {
    }
  }
}

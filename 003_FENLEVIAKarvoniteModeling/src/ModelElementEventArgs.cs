/*
 * Carry to handlers the element that an event of the model is about; the name-change variant also
 * carries the name the element had before.
 */
using System;

namespace FENLEVIA.Karvonite.Modeling
{
  /// <summary>
  /// Names the element that was added, moved, removed or changed.
  /// </summary>
  public class ModelElementEventArgs : EventArgs
  {
    internal ModelElementEventArgs(ModelElement element)
    {
      this.element = element;
    }

    public ModelElement Element
    {
      get
      {
        return this.element;
      }
    }

    private ModelElement element;
  }

  public class ModelElementNameChangedEventArgs : ModelElementEventArgs
  {
    internal ModelElementNameChangedEventArgs(ModelElement element, string oldName) : base(element)
    {
      // ModelElement.SetName stores the new name on the element before it tells the model, so this
      // is the only place the previous name survives.
      this.oldName = oldName;
    }

    public string OldName
    {
      get
      {
        return this.oldName;
      }
    }

    private string oldName;
  }
}

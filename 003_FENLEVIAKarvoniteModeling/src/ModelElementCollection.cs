/*
 * A list of model elements that rejects null items, repeated instances and repeated names, and
 * forbids replacing an item by index. It calls the owner's added and removed callbacks after every
 * insertion and removal, and both callbacks are required at construction. Find looks items up by
 * NameKey, and the type-filtered helpers match subclasses too.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace FENLEVIA.Karvonite.Modeling
{
  public sealed class ModelElementCollection : Collection<ModelElement>
  {
    internal ModelElementCollection(NotificationCallback<ModelElement> onAdded, NotificationCallback<ModelElement> onRemoved)
    {
      if (onAdded == null)
      {
        throw new ArgumentNullException("onAdded");
      }
      if (onRemoved == null)
      {
        throw new ArgumentNullException("onRemoved");
      }
      this.onAdded = onAdded;
      this.onRemoved = onRemoved;
      return;
    }

    private void OnAdded(ModelElement item)
    {
      NotificationCallback<ModelElement> call = this.onAdded;
      if (call != null)
      {
        call(item);
      }
      return;
    }

    private void OnRemoved(ModelElement item)
    {
      NotificationCallback<ModelElement> call = this.onRemoved;
      if (call != null)
      {
        call(item);
      }
      return;
    }

    protected override void ClearItems()
    {
      // Removing items one at a time sends each through RemoveItem, so onRemoved fires for every
      // element. base.ClearItems then runs on an empty list.
      while (this.Count > 0)
      {
        this.RemoveAt(0);
      }
      base.ClearItems();
      return;
    }

    protected override void InsertItem(int index, ModelElement item)
    {
      if (item == null)
      {
        throw new ArgumentNullException("item");
      }
      if (this.IndexOf(item) >= 0)
      {
        throw new ArgumentException("Duplicates not allowed.", "item");
      }
      // Find compares each stored item's NameKey with the new item's Name.
      ModelElement duplicatedName = this.Find(item.Name);
      if (duplicatedName != null)
      {
        throw new ArgumentException("Duplicated name.", "item");
      }
      base.InsertItem(index, item);
      // The callback runs after the item is in the list, so the owner already sees it as a member.
      this.OnAdded(item);
      return;
    }

    protected override void RemoveItem(int index)
    {
      // The item is captured before removal so the callback receives the element that was removed.
      ModelElement item = this[index];
      base.RemoveItem(index);
      this.OnRemoved(item);
      return;
    }

    protected override void SetItem(int index, ModelElement item)
    {
      // Assigning through the indexer always throws; items change only through insertion and
      // removal.
      throw new InvalidOperationException();
    }

    public ModelElement Find(string name)
    {
      foreach (ModelElement item in this)
      {
        if (item.NameKey == name)
        {
          return item;
        }
      }
      return null;
    }

    public T Find<T>(string name) where T : ModelElement
    {
      ModelElement item = this.Find(name);
      // Returns null both when no item has the name and when the named item is of another type.
      if (item is T)
      {
        return (T)item;
      }
      return null;
    }

    public int GetItemCount(Type type)
    {
      int count = 0;
      foreach (ModelElement item in this)
      {
        // IsAssignableFrom also matches subclasses, so GetItemCount(typeof(TypeElement)) counts
        // both ClassElement and StructElement items.
        if (type.IsAssignableFrom(item.GetType()))
        {
          ++count;
        }
      }
      return count;
    }

    public System.Collections.IEnumerable GetItems(Type type)
    {
      foreach (ModelElement item in this)
      {
        if (type.IsAssignableFrom(item.GetType()))
        {
          yield return item;
        }
      }
      yield break;
    }

    private NotificationCallback<ModelElement> onAdded;
    private NotificationCallback<ModelElement> onRemoved;
  }
}

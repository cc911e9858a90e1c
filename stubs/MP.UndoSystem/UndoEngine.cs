// Stand-in for the MP.UndoSystem library, which cannot be had: a small working undo/redo engine
// written from what the modeling library and the designer call on it.
using System;
using System.Collections.Generic;

namespace MP.UndoSystem
{
  /// <summary>
  /// Keeps the undo and redo stacks. Each step is one recorded change, or all the changes recorded
  /// while an undo scope was open, under the outermost scope's name.
  /// </summary>
  public sealed class UndoEngine
  {
    private sealed class Step
    {
      internal Step(string name)
      {
        this.Name = name;
      }

      internal readonly string Name;
      internal readonly List<Action> Undo = new List<Action>();
      internal readonly List<Action> Redo = new List<Action>();
    }

    /// <summary>
    /// Raised after Undo or Redo has run its step.
    /// </summary>
    public event EventHandler Executed;

    public bool CanRedo
    {
      get
      {
        return this.redoStack.Count > 0;
      }
    }

    public bool CanUndo
    {
      get
      {
        return this.undoStack.Count > 0;
      }
    }

    /// <summary>
    /// True while a step is being undone or redone; nothing is recorded then.
    /// </summary>
    public bool Executing
    {
      get
      {
        return this.executing;
      }
    }

    public string RedoActionName
    {
      get
      {
        return this.CanRedo ? this.redoStack.Peek().Name : null;
      }
    }

    public string UndoActionName
    {
      get
      {
        return this.CanUndo ? this.undoStack.Peek().Name : null;
      }
    }

    /// <summary>
    /// Records one change by the actions that undo and redo it. A new change clears the redo stack.
    /// </summary>
    public void Add(string name, Action undo, Action redo)
    {
      if (this.executing)
      {
        return;
      }
      Step step = this.scope ?? new Step(name);
      step.Undo.Add(undo);
      step.Redo.Add(redo);
      if (this.scope == null)
      {
        this.Push(step);
      }
    }

    /// <summary>
    /// Scopes nest; only the outermost one names the step.
    /// </summary>
    public void BeginUndoScope(string name)
    {
      if (this.scopeDepth++ == 0)
      {
        this.scope = new Step(name);
      }
    }

    public void EndUndoScope()
    {
      if (this.scopeDepth == 0)
      {
        throw new InvalidOperationException("No undo scope is open.");
      }
      if (--this.scopeDepth == 0)
      {
        Step step = this.scope;
        this.scope = null;
        if (step.Undo.Count > 0)
        {
          this.Push(step);
        }
      }
    }

    public void Redo()
    {
      Step step = this.redoStack.Pop();
      this.Run(step.Redo, false);
      this.undoStack.Push(step);
      this.OnExecuted();
    }

    public void Undo()
    {
      Step step = this.undoStack.Pop();
      this.Run(step.Undo, true);
      this.redoStack.Push(step);
      this.OnExecuted();
    }

    private void OnExecuted()
    {
      EventHandler handler = this.Executed;
      if (handler != null)
      {
        handler(this, EventArgs.Empty);
      }
    }

    private void Push(Step step)
    {
      this.undoStack.Push(step);
      this.redoStack.Clear();
    }

    /// <summary>
    /// Undo runs a step's actions last to first, redo first to last.
    /// </summary>
    private void Run(List<Action> actions, bool backwards)
    {
      this.executing = true;
      try
      {
        for (int i = 0; i < actions.Count; ++i)
        {
          actions[backwards ? actions.Count - 1 - i : i]();
        }
      }
      finally
      {
        this.executing = false;
      }
    }

    private readonly Stack<Step> redoStack = new Stack<Step>();
    private readonly Stack<Step> undoStack = new Stack<Step>();
    private bool executing;
    private Step scope;
    private int scopeDepth;
  }
}

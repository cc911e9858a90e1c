// A small stand-in for the outside command library MP.Environment, written from the designer's
// calls only. It holds just the members the designer uses, built on plain Windows Forms.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace MP.Environment
{
	public delegate void CommandCancelEventHandler(CommandManager sender, CommandCancelEventArgs e);
	public delegate void CommandManagerEventHandler(CommandManager sender, EventArgs e);

	public class CommandCancelEventArgs : CancelEventArgs
	{
		public CommandCancelEventArgs(Command command)
		{
			Command = command;
		}

		public Command Command { get; private set; }
	}

	/// <summary>
	/// A named action run by clicking any of its items; its state is set on all of them.
	/// </summary>
	public class Command
	{
		private readonly CommandManager manager;
		private readonly List<ToolStripItem> items = new List<ToolStripItem>();
		private bool enabled = true;
		private bool isChecked;
		private bool available = true;

		internal Command(CommandManager manager, string name)
		{
			this.manager = manager;
			Name = name;
		}

		public string Name { get; private set; }

		public bool Enabled
		{
			get { return enabled; }
			set
			{
				enabled = value;
				foreach (ToolStripItem item in items)
					item.Enabled = value;
			}
		}

		/// <summary>
		/// Shown as the check mark of menu items and the pressed look of tool strip buttons.
		/// </summary>
		public bool Checked
		{
			get { return isChecked; }
			set
			{
				isChecked = value;
				foreach (ToolStripItem item in items)
				{
					if (item is ToolStripMenuItem)
						((ToolStripMenuItem)item).Checked = value;
					else if (item is ToolStripButton)
						((ToolStripButton)item).Checked = value;
				}
			}
		}

		public bool Available
		{
			get { return available; }
			set
			{
				available = value;
				foreach (ToolStripItem item in items)
					item.Available = value;
			}
		}

		/// <summary>
		/// Raises the manager's CommandExecuting for this command.
		/// </summary>
		public void Execute()
		{
			manager.OnCommandExecuting(this);
		}

		internal void Join(ToolStripItem item)
		{
			items.Add(item);
			item.Click += delegate { Execute(); };
		}
	}

	/// <summary>
	/// Holds the commands by name, runs them through CommandExecuting and raises Update
	/// whenever the application is idle, for the handlers to set the commands' state.
	/// </summary>
	public class CommandManager
	{
		private readonly Dictionary<string, Command> commands = new Dictionary<string, Command>();

		public CommandManager()
		{
			Application.Idle += IdleHandlingMethod;
		}

		/// <summary>
		/// Raised for every command run; each handler picks the commands it knows. A handler
		/// that sets Cancel keeps the later ones from seeing the command.
		/// </summary>
		public event CommandCancelEventHandler CommandExecuting;

		public event CommandManagerEventHandler Update;

		public Command this[string name]
		{
			get { return commands[name]; }
		}

		/// <summary>
		/// Makes the named command, or finds it, and joins the items' clicks to it.
		/// </summary>
		public Command Add(string name, params ToolStripItem[] items)
		{
			Command command;
			if (!commands.TryGetValue(name, out command))
			{
				command = new Command(this, name);
				commands.Add(name, command);
			}
			foreach (ToolStripItem item in items)
				command.Join(item);
			return command;
		}

		internal void OnCommandExecuting(Command command)
		{
			if (CommandExecuting == null)
				return;

			CommandCancelEventArgs e = new CommandCancelEventArgs(command);
			foreach (CommandCancelEventHandler handler in CommandExecuting.GetInvocationList())
			{
				handler(this, e);
				if (e.Cancel)
					break;
			}
		}

		private void IdleHandlingMethod(object sender, EventArgs e)
		{
			if (Update != null)
				Update(this, EventArgs.Empty);
		}

		/// <summary>
		/// Hides the separators that would show first, last or next to another, and shows the
		/// rest. Items are judged by Available, so it works before the drop-down is shown.
		/// </summary>
		public static void HideDummySeparators(ToolStripItemCollection items)
		{
			bool itemBefore = false;
			ToolStripItem pending = null;

			foreach (ToolStripItem item in items)
			{
				if (item is ToolStripSeparator)
				{
					item.Available = false;
					if (itemBefore && pending == null)
						pending = item;
				}
				else if (item.Available)
				{
					if (pending != null)
						pending.Available = true;
					pending = null;
					itemBefore = true;
				}
			}
		}
	}
}

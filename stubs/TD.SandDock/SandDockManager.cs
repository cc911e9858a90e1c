// A small stand-in for the outside docking-window library TD.SandDock, written from the
// designer's calls only. It holds just the members the designer uses, built on plain Windows Forms.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TD.SandDock
{
	public delegate void DockControlEventHandler(object sender, DockControlEventArgs e);
	public delegate void ShowControlContextMenuEventHandler(object sender, ShowControlContextMenuEventArgs e);

	public class DockControlEventArgs : EventArgs
	{
		public DockControlEventArgs(DockControl dockControl)
		{
			DockControl = dockControl;
		}

		/// <summary>
		/// The dock control concerned; null when no dock control is active any more.
		/// </summary>
		public DockControl DockControl { get; private set; }
	}

	public class ShowControlContextMenuEventArgs : DockControlEventArgs
	{
		public ShowControlContextMenuEventArgs(DockControl dockControl, Point position)
			: base(dockControl)
		{
			Position = position;
		}

		/// <summary>
		/// Where the menu was asked for, in the dock control's own coordinates.
		/// </summary>
		public Point Position { get; private set; }
	}

	/// <summary>
	/// Knows every dock control of a form, the docked containers, the document area and which
	/// dock control is active.
	/// </summary>
	public class SandDockManager : Component
	{
		private const int DefaultContentSize = 200;

		private readonly List<DockControl> dockControls = new List<DockControl>();
		private readonly List<DockContainer> containers = new List<DockContainer>();
		private DockContainer documentArea;
		private DockControl activeControl;

		/// <summary>
		/// The control whose free area holds the docked containers and the document tabs.
		/// </summary>
		public Control DockSystemContainer { get; set; }

		/// <summary>
		/// The form that owns the floating windows.
		/// </summary>
		public Form OwnerForm { get; set; }

		/// <summary>
		/// Raised whenever a document or a tool window takes focus, and with null when the
		/// active one closes and no other is left.
		/// </summary>
		public event DockControlEventHandler DockControlActivated;

		/// <summary>
		/// Raised when a tab or a caption is right-clicked.
		/// </summary>
		public event ShowControlContextMenuEventHandler ShowControlContextMenu;

		/// <summary>
		/// The selected tab of the document area, or null when no document is open.
		/// </summary>
		public DockControl ActiveTabbedDocument
		{
			get { return documentArea == null ? null : documentArea.FirstBox.Selected; }
		}

		internal DockControl ActiveControl
		{
			get { return activeControl; }
		}

		/// <summary>
		/// Every dock control, open or closed, as a copy that may be walked while closing them.
		/// </summary>
		public DockControl[] GetDockControls()
		{
			return dockControls.ToArray();
		}

		public DockControl FindControl(Guid guid)
		{
			return dockControls.Find(delegate(DockControl control) { return control.Guid == guid; });
		}

		internal void Register(DockControl control)
		{
			control.Manager = this;
			if (!dockControls.Contains(control))
				dockControls.Add(control);
		}

		internal void Unregister(DockControl control)
		{
			dockControls.Remove(control);
			if (activeControl == control)
				activeControl = null;
		}

		internal void Register(DockContainer container)
		{
			if (!containers.Contains(container))
				containers.Add(container);
		}

		/// <summary>
		/// The tabbed area filling what the docked containers leave free, made on first use.
		/// </summary>
		internal DockContainer DocumentArea
		{
			get
			{
				if (documentArea == null)
				{
					documentArea = new DockContainer(DockContainerKind.Document);
					documentArea.Dock = DockStyle.Fill;
					documentArea.Manager = this;
					AddToDockSystem(documentArea);
				}
				return documentArea;
			}
		}

		/// <summary>
		/// The first box of the container docked at the given side, made when there is none.
		/// </summary>
		internal ControlLayoutSystem GetEdgeBox(ContainerDockLocation location)
		{
			DockStyle dock = ToDockStyle(location);

			foreach (DockContainer container in containers)
			{
				if (container.Dock == dock && !container.IsDisposed)
					return container.FirstBox;
			}

			DockContainer created = new DockContainer();
			SizeF size = new SizeF(DefaultContentSize, DefaultContentSize);
			created.Dock = dock;
			created.ContentSize = DefaultContentSize;
			created.LayoutSystem = new SplitLayoutSystem(size, Orientation.Horizontal, new LayoutSystemBase[] {
				new ControlLayoutSystem(size, new DockControl[0], null) });
			created.Manager = this;
			AddToDockSystem(created);
			return created.FirstBox;
		}

		internal static DockStyle ToDockStyle(ContainerDockLocation location)
		{
			return (DockStyle)Enum.Parse(typeof(DockStyle), location.ToString());
		}

		private void AddToDockSystem(DockContainer container)
		{
			// Controls nearer the front of the z-order dock later, so new containers go innermost
			// and the document area, filling the rest, stays in front of them all.
			DockSystemContainer.Controls.Add(container);
			DockSystemContainer.Controls.SetChildIndex(container, 0);
			if (documentArea != null && container != documentArea)
				DockSystemContainer.Controls.SetChildIndex(documentArea, 0);
		}

		internal void Activate(DockControl control)
		{
			if (control == activeControl)
				return;

			DockControl previous = activeControl;
			activeControl = control;
			if (previous != null)
				previous.Repaint();
			if (control != null)
				control.Repaint();

			if (DockControlActivated != null)
				DockControlActivated(this, new DockControlEventArgs(control));
		}

		/// <summary>
		/// After a dock control closed: when it was the active one, the selected document takes
		/// over, or nothing.
		/// </summary>
		internal void OnClosed(DockControl control)
		{
			if (control != activeControl)
				return;

			DockControl next = ActiveTabbedDocument;
			if (next != null)
				next.Activate();
			else
				Activate(null);
		}

		internal void OnShowContextMenu(DockControl control, Point screenPosition)
		{
			if (ShowControlContextMenu != null)
				ShowControlContextMenu(this, new ShowControlContextMenuEventArgs(control, control.PointToClient(screenPosition)));
		}
	}
}

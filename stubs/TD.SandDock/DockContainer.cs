// A small stand-in for the outside docking-window library TD.SandDock, written from the
// designer's calls only. It holds just the members the designer uses, built on plain Windows Forms.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace TD.SandDock
{
	internal enum DockContainerKind
	{
		Edge,
		Document,
		Floating
	}

	/// <summary>
	/// A node of a container's layout tree.
	/// </summary>
	public abstract class LayoutSystemBase
	{
		internal SizeF WorkingSize;

		internal abstract IEnumerable<ControlLayoutSystem> Boxes { get; }

		internal abstract bool IsEmpty { get; }

		internal abstract void Layout(Rectangle bounds);
	}

	/// <summary>
	/// Shares its space among its children in proportion to their sizes: side by side when
	/// Vertical (the dividing lines are vertical), one above the other when Horizontal.
	/// </summary>
	public class SplitLayoutSystem : LayoutSystemBase
	{
		private readonly Orientation splitMode;
		private readonly List<LayoutSystemBase> children;

		public SplitLayoutSystem(SizeF workingSize, Orientation splitMode, LayoutSystemBase[] layoutSystems)
		{
			WorkingSize = workingSize;
			this.splitMode = splitMode;
			children = new List<LayoutSystemBase>(layoutSystems);
		}

		internal override IEnumerable<ControlLayoutSystem> Boxes
		{
			get
			{
				foreach (LayoutSystemBase child in children)
					foreach (ControlLayoutSystem box in child.Boxes)
						yield return box;
			}
		}

		internal override bool IsEmpty
		{
			get { return children.TrueForAll(delegate(LayoutSystemBase child) { return child.IsEmpty; }); }
		}

		/// <summary>
		/// Each shown child gets a fixed share of the space from its WorkingSize, and there is no
		/// splitter between the children in this stub, unlike SandDock, where the user can drag the
		/// division between split docked windows to resize them.
		/// </summary>
		internal override void Layout(Rectangle bounds)
		{
			bool sideBySide = splitMode == Orientation.Vertical;
			List<LayoutSystemBase> shown = children.FindAll(delegate(LayoutSystemBase child) { return !child.IsEmpty; });
			float total = 0;
			foreach (LayoutSystemBase child in shown)
				total += sideBySide ? child.WorkingSize.Width : child.WorkingSize.Height;

			int length = sideBySide ? bounds.Width : bounds.Height;
			int start = 0;
			foreach (LayoutSystemBase child in children)
			{
				if (!shown.Contains(child))
				{
					child.Layout(Rectangle.Empty);
					continue;
				}
				float share = sideBySide ? child.WorkingSize.Width : child.WorkingSize.Height;
				int size = child == shown[shown.Count - 1] ? length - start
					: (int)(total > 0 ? length * share / total : length / shown.Count);
				child.Layout(sideBySide ? new Rectangle(bounds.X + start, bounds.Y, size, bounds.Height)
					: new Rectangle(bounds.X, bounds.Y + start, bounds.Width, size));
				start += size;
			}
		}
	}

	/// <summary>
	/// A box showing one of its dock controls at a time, with a caption and tabs (tool
	/// windows) or a row of tabs on top (documents).
	/// </summary>
	public class ControlLayoutSystem : LayoutSystemBase
	{
		internal readonly List<DockControl> Controls;
		internal DockControl Selected;
		internal DockContainer Container;
		internal Rectangle Bounds, Caption, CloseButton, PinButton;

		public ControlLayoutSystem(SizeF workingSize, DockControl[] controls, DockControl selectedControl)
		{
			WorkingSize = workingSize;
			Controls = new List<DockControl>(controls);
			Selected = selectedControl;
		}

		internal override IEnumerable<ControlLayoutSystem> Boxes
		{
			get { yield return this; }
		}

		internal override bool IsEmpty
		{
			get { return Controls.Count == 0; }
		}

		internal void Add(DockControl control)
		{
			if (!Controls.Contains(control))
				Controls.Add(control);
			control.Box = this;
			control.Parent = Container;
			Selected = control;
			Container.Rearrange();
		}

		internal void Remove(DockControl control)
		{
			int index = Controls.IndexOf(control);
			Controls.Remove(control);
			control.Box = null;
			control.Visible = false;
			if (Selected == control)
				Selected = Controls.Count == 0 ? null : Controls[Math.Min(index, Controls.Count - 1)];
			Container.Rearrange();
		}

		internal void Select(DockControl control)
		{
			if (Selected == control)
				return;
			Selected = control;
			Container.Rearrange();
		}

		internal override void Layout(Rectangle bounds)
		{
			Bounds = bounds;
			Caption = CloseButton = PinButton = Rectangle.Empty;
			foreach (DockControl control in Controls)
				control.TabBounds = Rectangle.Empty;
			bool shown = bounds.Width > 0 && bounds.Height > 0;
			if (shown)
			{
				Rectangle inner = bounds;
				Rectangle tabRow = Rectangle.Empty;
				if (Container.Kind == DockContainerKind.Document)
					tabRow = Cut(ref inner, true, DockContainer.TabHeight);
				else
				{
					Caption = Cut(ref inner, true, DockContainer.CaptionHeight);
					CloseButton = new Rectangle(Caption.Right - 18, Caption.Y + 1, 16, Caption.Height - 2);
					if (Container.Kind == DockContainerKind.Edge)
						PinButton = new Rectangle(CloseButton.X - 16, CloseButton.Y, 16, CloseButton.Height);
					if (Controls.Count > 1)
						tabRow = Cut(ref inner, false, DockContainer.TabHeight);
				}
				if (Container.Kind == DockContainerKind.Document && Selected is TabbedDocument && ((TabbedDocument)Selected).AllowClose)
					CloseButton = new Rectangle(tabRow.Right - 18, tabRow.Y + 2, 16, tabRow.Height - 4);
				if (!tabRow.IsEmpty)
					LayoutTabs(tabRow);
				if (Selected != null)
				{
					// Shown before it is sized, so that its own children are laid out anew.
					Selected.Visible = true;
					Selected.Bounds = inner;
				}
			}
			foreach (DockControl control in Controls)
				if (!shown || control != Selected)
					control.Visible = false;
		}

		private void LayoutTabs(Rectangle row)
		{
			int available = row.Width - (CloseButton.IsEmpty ? 0 : 20);
			int total = 0;
			foreach (DockControl control in Controls)
			{
				int width = TextRenderer.MeasureText(control.TabText, Container.Font).Width + (control.TabImage != null ? 20 : 0) + 10;
				TabbedDocument document = control as TabbedDocument;
				if (document != null && document.MaximumTabWidth > 0)
					width = Math.Min(width, document.MaximumTabWidth);
				control.TabBounds = new Rectangle(0, row.Y, width, row.Height);
				total += width;
			}
			int x = row.X;
			foreach (DockControl control in Controls)
			{
				int width = total > available ? control.TabBounds.Width * available / total : control.TabBounds.Width;
				control.TabBounds = new Rectangle(x, row.Y, width, row.Height);
				x += width;
			}
		}

		/// <summary>
		/// Cuts a strip off the top or the bottom of the given rectangle.
		/// </summary>
		private static Rectangle Cut(ref Rectangle rect, bool top, int height)
		{
			Rectangle strip = new Rectangle(rect.X, top ? rect.Y : rect.Bottom - height, rect.Width, height);
			rect.Height -= height;
			if (top)
				rect.Y += height;
			return strip;
		}
	}

	/// <summary>
	/// Holds dock controls docked at one side of the form, the documents in the free area, or
	/// a floating window; it lays them out, draws their captions and tabs and handles the mouse.
	/// Auto-hidden windows become buttons on a strip along the form's edge.
	/// </summary>
	public class DockContainer : Control
	{
		internal const int CaptionHeight = 18, TabHeight = 20, StripSize = 22, SplitterSize = 4;

		private readonly DockContainerKind kind;
		private readonly List<DockableWindow> collapsed = new List<DockableWindow>();
		private readonly ControlLayoutSystem popBox = new ControlLayoutSystem(SizeF.Empty, new DockControl[0], null);
		private SandDockManager manager;
		private SplitLayoutSystem layoutSystem;
		private int contentSize = 200;
		private Rectangle splitter;
		private bool dragging;

		public DockContainer()
			: this(DockContainerKind.Edge)
		{
		}

		internal DockContainer(DockContainerKind kind)
		{
			this.kind = kind;
			popBox.Container = this;
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.Selectable, false);
			if (kind != DockContainerKind.Edge)
				LayoutSystem = new SplitLayoutSystem(SizeF.Empty, Orientation.Horizontal, new LayoutSystemBase[] {
					new ControlLayoutSystem(SizeF.Empty, new DockControl[0], null) });
		}

		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			Rearrange();
		}

		internal DockContainerKind Kind
		{
			get { return kind; }
		}

		public SandDockManager Manager
		{
			get { return manager; }
			set
			{
				manager = value;
				if (kind == DockContainerKind.Edge)
					manager.Register(this);
				Adopt();
			}
		}

		/// <summary>
		/// The depth of the docked content across the side it is docked to, in pixels.
		/// </summary>
		public int ContentSize
		{
			get { return contentSize; }
			set { contentSize = Math.Max(value, 30); Rearrange(); }
		}

		public SplitLayoutSystem LayoutSystem
		{
			get { return layoutSystem; }
			set { layoutSystem = value; Adopt(); Rearrange(); }
		}

		/// <summary>
		/// Whether the container stands along the left or right side.
		/// </summary>
		private bool Vertical
		{
			get { return Dock == DockStyle.Left || Dock == DockStyle.Right; }
		}

		internal ControlLayoutSystem FirstBox
		{
			get
			{
				foreach (ControlLayoutSystem box in layoutSystem.Boxes)
					return box;
				return null;
			}
		}

		private IEnumerable<ControlLayoutSystem> AllBoxes
		{
			get
			{
				foreach (ControlLayoutSystem box in layoutSystem.Boxes)
					yield return box;
				yield return popBox;
			}
		}

		/// <summary>
		/// Ties the boxes of the layout tree and the windows they show to this container.
		/// </summary>
		private void Adopt()
		{
			if (layoutSystem == null)
				return;
			foreach (ControlLayoutSystem box in layoutSystem.Boxes)
			{
				box.Container = this;
				foreach (DockControl control in box.Controls)
				{
					if (manager != null)
						manager.Register(control);
					if (control is DockableWindow)
						((DockableWindow)control).Place(box);
					control.Parent = this;
				}
			}
		}

		internal void Collapse(DockableWindow window)
		{
			collapsed.Add(window);
			window.Parent = this;
			Rearrange();
		}

		internal void Uncollapse(DockableWindow window)
		{
			Unpop(window);
			collapsed.Remove(window);
			Rearrange();
		}

		/// <summary>
		/// Shows an auto-hidden window in place of the container's other content for a while.
		/// </summary>
		internal void Pop(DockableWindow window)
		{
			if (popBox.Selected != window)
			{
				Unpop(popBox.Selected);
				popBox.Add(window);
			}
		}

		internal void Unpop(DockControl window)
		{
			if (window != null && popBox.Controls.Contains(window))
				popBox.Remove(window);
		}

		/// <summary>
		/// Sizes the container to what it shows, hides it when it shows nothing, and lays it out.
		/// </summary>
		internal void Rearrange()
		{
			if (layoutSystem == null)
				return;
			if (kind == DockContainerKind.Edge)
			{
				bool content = !popBox.IsEmpty || !layoutSystem.IsEmpty;
				int depth = (collapsed.Count > 0 ? StripSize : 0) + (content ? contentSize + SplitterSize : 0);
				Visible = depth > 0;
				if (Vertical)
					Width = depth;
				else
					Height = depth;
			}
			PerformLayout();
			Invalidate();
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			if (layoutSystem == null)
				return;

			Rectangle rect = ClientRectangle;
			Rectangle strip = Rectangle.Empty;
			splitter = Rectangle.Empty;
			if (kind == DockContainerKind.Edge)
			{
				if (collapsed.Count > 0)
					strip = CutSide(ref rect, Dock, StripSize);
				if (!popBox.IsEmpty || !layoutSystem.IsEmpty)
					splitter = CutSide(ref rect, Opposite(Dock), SplitterSize);
			}

			int position = Vertical ? strip.Y : strip.X;
			foreach (DockableWindow window in collapsed)
			{
				int length = TextRenderer.MeasureText(window.TabText, Font).Width + (window.TabImage != null ? 20 : 0) + 12;
				window.StripButton = Vertical ? new Rectangle(strip.X, position, strip.Width, length) : new Rectangle(position, strip.Y, length, strip.Height);
				position += length + 2;
			}

			layoutSystem.Layout(popBox.IsEmpty ? rect : Rectangle.Empty);
			popBox.Layout(popBox.IsEmpty ? Rectangle.Empty : rect);
		}

		private static DockStyle Opposite(DockStyle side)
		{
			switch (side)
			{
				case DockStyle.Left: return DockStyle.Right;
				case DockStyle.Right: return DockStyle.Left;
				case DockStyle.Top: return DockStyle.Bottom;
				default: return DockStyle.Top;
			}
		}

		/// <summary>
		/// Cuts a strip of the given depth off one side of the rectangle.
		/// </summary>
		private static Rectangle CutSide(ref Rectangle rect, DockStyle side, int depth)
		{
			Rectangle cut = rect;
			switch (side)
			{
				case DockStyle.Left:
					cut.Width = depth;
					rect.X += depth;
					rect.Width -= depth;
					break;
				case DockStyle.Right:
					cut.X = rect.Right - depth;
					cut.Width = depth;
					rect.Width -= depth;
					break;
				case DockStyle.Top:
					cut.Height = depth;
					rect.Y += depth;
					rect.Height -= depth;
					break;
				default:
					cut.Y = rect.Bottom - depth;
					cut.Height = depth;
					rect.Height -= depth;
					break;
			}
			return cut;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			g.Clear(kind == DockContainerKind.Document ? SystemColors.AppWorkspace : SystemColors.Control);

			foreach (ControlLayoutSystem box in AllBoxes)
			{
				if (box.Bounds.Width <= 0 || box.Bounds.Height <= 0 || box.Selected == null)
					continue;
				if (!box.Caption.IsEmpty)
				{
					bool active = manager != null && box.Controls.Contains(manager.ActiveControl);
					g.FillRectangle(active ? SystemBrushes.ActiveCaption : SystemBrushes.InactiveCaption, box.Caption);
					Rectangle text = new Rectangle(box.Caption.X + 4, box.Caption.Y, box.Caption.Width - 40, box.Caption.Height);
					TextRenderer.DrawText(g, box.Selected.TabText, Font, text, active ? SystemColors.ActiveCaptionText : SystemColors.InactiveCaptionText,
						TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
					if (!box.PinButton.IsEmpty)
					{
						// A pin standing up while docked, lying down while popped out.
						Rectangle pin = box.PinButton;
						if (box == popBox)
							g.DrawRectangle(SystemPens.ControlText, pin.X + 3, pin.Y + pin.Height / 2 - 2, 7, 4);
						else
							g.DrawRectangle(SystemPens.ControlText, pin.X + 6, pin.Y + 3, 4, 7);
					}
				}
				if (!box.CloseButton.IsEmpty)
				{
					Rectangle close = Rectangle.Inflate(box.CloseButton, -4, -(box.CloseButton.Height - 8) / 2);
					g.DrawLine(SystemPens.ControlText, close.Left, close.Top, close.Right, close.Bottom);
					g.DrawLine(SystemPens.ControlText, close.Left, close.Bottom, close.Right, close.Top);
				}
				foreach (DockControl control in box.Controls)
					if (!control.TabBounds.IsEmpty)
						DrawTab(g, control.TabBounds, control, control == box.Selected, false);
			}

			foreach (DockableWindow window in collapsed)
				DrawTab(g, window.StripButton, window, window == popBox.Selected, Vertical);
		}

		private void DrawTab(Graphics g, Rectangle tab, DockControl control, bool selected, bool vertical)
		{
			g.FillRectangle(selected ? SystemBrushes.Window : SystemBrushes.Control, tab);
			g.DrawRectangle(SystemPens.ControlDark, tab.X, tab.Y, tab.Width - 1, tab.Height - 1);
			Rectangle text = tab;
			if (control.TabImage != null)
			{
				g.DrawImage(control.TabImage, new Rectangle(tab.X + 3, tab.Y + 3, 16, 16));
				if (vertical)
					text = new Rectangle(tab.X, tab.Y + 20, tab.Width, tab.Height - 20);
				else
					text = new Rectangle(tab.X + 20, tab.Y, tab.Width - 20, tab.Height);
			}
			if (vertical)
			{
				// Turned a quarter clockwise, reading downwards.
				GraphicsState state = g.Save();
				g.TranslateTransform(text.Right, text.Y);
				g.RotateTransform(90);
				g.DrawString(control.TabText, Font, SystemBrushes.ControlText, new RectangleF(4, 3, text.Height, text.Width));
				g.Restore(state);
			}
			else
				TextRenderer.DrawText(g, control.TabText, Font, text, SystemColors.ControlText,
					TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
		}

		/// <summary>
		/// In this stub, pressing a caption or tab only activates, closes or pins its window,
		/// unlike SandDock, where a caption or tab can also be dragged to dock the window somewhere
		/// else.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (splitter.Contains(e.Location))
			{
				dragging = e.Button == MouseButtons.Left;
				return;
			}

			foreach (DockableWindow window in collapsed)
			{
				if (window.StripButton.Contains(e.Location))
				{
					if (popBox.Selected == window)
						Unpop(window);
					else
						window.Open();
					return;
				}
			}

			foreach (ControlLayoutSystem box in AllBoxes)
			{
				DockControl target = null;
				foreach (DockControl control in box.Controls)
					if (control.TabBounds.Contains(e.Location))
						target = control;
				if (target == null && (box.Caption.Contains(e.Location) || box.CloseButton.Contains(e.Location)))
					target = box.Selected;
				if (target == null)
					continue;

				DockableWindow window = target as DockableWindow;
				TabbedDocument document = target as TabbedDocument;
				if (e.Button == MouseButtons.Left && box.CloseButton.Contains(e.Location))
				{
					if (document == null || document.AllowClose)
						target.Close();
				}
				else if (e.Button == MouseButtons.Left && box.PinButton.Contains(e.Location) && window != null)
					window.Collapsed = !window.Collapsed;
				else
				{
					target.Activate();
					if (e.Button == MouseButtons.Right && manager != null)
						manager.OnShowContextMenu(target, PointToScreen(e.Location));
				}
				return;
			}
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			foreach (ControlLayoutSystem box in AllBoxes)
			{
				if (box.Caption.Contains(e.Location) && !box.CloseButton.Contains(e.Location) && !box.PinButton.Contains(e.Location)
					&& box.Selected is DockableWindow)
				{
					((DockableWindow)box.Selected).ToggleFloating();
					return;
				}
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (dragging)
			{
				int strip = collapsed.Count > 0 ? StripSize : 0;
				switch (Dock)
				{
					case DockStyle.Left: ContentSize = e.X - strip; break;
					case DockStyle.Right: ContentSize = Width - strip - e.X; break;
					case DockStyle.Top: ContentSize = e.Y - strip; break;
					default: ContentSize = Height - strip - e.Y; break;
				}
			}
			Cursor = dragging || splitter.Contains(e.Location) ? (Vertical ? Cursors.VSplit : Cursors.HSplit) : Cursors.Default;
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			dragging = false;
		}
	}
}

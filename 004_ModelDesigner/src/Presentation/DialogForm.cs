using System.Drawing;
using System.Windows.Forms;

namespace ModelDesigner.Presentation
{
	/// <summary>
	/// The base of the designer's dialogs: a fixed dialog frame, buttons along the bottom right,
	/// and one shared instance (Default), made again once disposed.
	/// </summary>
	public class DialogForm<T> : Form where T : DialogForm<T>, new()
	{
		private static T defaultInstance;
		private int buttonCount;

		protected DialogForm()
		{
			Font = new Font("Tahoma", 8.25F);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
		}

		internal static T Default
		{
			get
			{
				if (defaultInstance == null || defaultInstance.IsDisposed)
					defaultInstance = new T();

				return defaultInstance;
			}
		}

		/// <summary>
		/// Adds a button left of those already added, at the bottom right of the client area set
		/// before.
		/// </summary>
		protected Button AddButton(string text, DialogResult result)
		{
			buttonCount++;

			Button button = new Button();
			button.Text = text;
			button.DialogResult = result;
			button.SetBounds(ClientSize.Width - buttonCount * 81 - 6, ClientSize.Height - 34, 75, 23);
			button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			// After the other controls, from left to right.
			button.TabIndex = 100 - buttonCount;
			Controls.Add(button);

			return button;
		}

		protected Label AddLabel(string text, int x, int y, int width, int height)
		{
			Label label = new Label();
			label.Text = text;
			label.SetBounds(x, y, width, height);
			Controls.Add(label);

			return label;
		}
	}
}

using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using FENLEVIA.Karvonite.Modeling;
using Microsoft.CSharp;
using ModelDesigner;
using ModelDesigner.Presentation;
using Xunit;
using IDE = ModelDesigner.Properties.IDEConfiguration;

namespace Karvonite.Tests.Designer
{
	/// <summary>
	/// The designer started as Program starts it, in a real window on a thread of its own that
	/// runs the message loop; tests hand it work and answer the dialogs that the work opens.
	/// </summary>
	static class DesignerUi
	{
		const string SampleSource = @"
namespace Sample
{
	public class Item
	{
		public string Name;
		public int Count;
		public System.IntPtr Handle;
		public Item() { }
		public string Title { get; set; }
	}
	public class Book : Item
	{
		public string Isbn;
		public Book() { }
	}
	public struct Money
	{
		public decimal Amount;
	}
}";

		internal static readonly string Folder = Path.Combine(Path.GetTempPath(), "designer-" + Guid.NewGuid().ToString("N"));
		internal static readonly string SampleAssembly = Path.Combine(Folder, "Sample.dll");
		static formIDE form;

		internal static formIDE MainForm
		{
			get
			{
				if (form == null)
					Start();
				return form;
			}
		}

		static DesignerUi()
		{
			Directory.CreateDirectory(Folder);
			// The designer keeps its settings in the user's application data folder.
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Folder);

			CompilerParameters parameters = new CompilerParameters(new[] { "System.dll" }, SampleAssembly);
			Assert.Empty(new CSharpCodeProvider().CompileAssemblyFromSource(parameters, SampleSource).Errors);
		}

		static void Start()
		{
			ManualResetEvent shown = new ManualResetEvent(false);
			Thread thread = new Thread(delegate()
			{
				IDE.Args = new string[0];
				SplashForm.Default.Show();
				form = new formIDE();
				form.Shown += delegate { shown.Set(); };
				Application.Run(form);
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.IsBackground = true;
			thread.Start();
			Assert.True(shown.WaitOne(60000), "the designer did not show");
		}

		/// <summary>
		/// Runs the action on the designer's thread and waits until it is idle. Each answer closes the next dialog that
		/// opens: "Yes" clicks that button, "Open|path" first types the path into the dialog, and a list of check boxes
		/// is checked whole.
		/// </summary>
		internal static void Run(Action action, params string[] answers)
		{
			Exception error = null;
			ManualResetEvent done = new ManualResetEvent(false);
			MainForm.BeginInvoke((MethodInvoker)delegate
			{
				try { action(); }
				catch (Exception e) { error = e; }
				// Done once the designer is idle again and has updated its commands.
				EventHandler idle = null;
				idle = delegate
				{
					Application.Idle -= idle;
					done.Set();
				};
				Application.Idle += idle;
			});

			int answered = 0;
			DateTime limit = DateTime.Now.AddSeconds(60);
			while (!done.WaitOne(100))
			{
				Assert.True(DateTime.Now < limit, "the designer did not finish");
				if (answered < answers.Length && (bool)MainForm.Invoke(new Func<bool>(delegate { return Answer(answers[answered]); })))
					answered++;
			}

			if (error != null)
				throw new TargetInvocationException(error);
			Assert.Equal(answers.Length, answered);
		}

		internal static T Get<T>(Func<T> function)
		{
			T result = default(T);
			Run(delegate { result = function(); });
			return result;
		}

		static bool Answer(string answer)
		{
			// The newest dialog is on top, as a message box over a file dialog.
			Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f != form && f.Modal && f.Visible);
			if (dialog == null)
				return false;

			string[] parts = answer.Split('|');
			if (parts.Length > 1)
				Find<Control>(dialog, c => c is TextBox || c is ComboBox && ((ComboBox)c).DropDownStyle != ComboBoxStyle.DropDownList).Text = parts[1];
			// A list of check boxes, as Batch Add has, is answered with all of them checked.
			ListView list = Find<ListView>(dialog, l => l.CheckBoxes);
			if (list != null)
				foreach (ListViewItem item in list.Items)
					item.Checked = true;
			// Clicked once this call has returned, so a dialog that the click opens gets the next answer.
			dialog.BeginInvoke((MethodInvoker)Find<Button>(dialog, b => b.Text.Replace("&", "") == parts[0]).PerformClick);
			return true;
		}

		/// <summary>
		/// The first control under the parent, depth first, that matches.
		/// </summary>
		internal static T Find<T>(Control parent, Func<T, bool> match) where T : Control
		{
			foreach (Control control in parent.Controls)
			{
				T found = control as T;
				if (found != null && found.Visible && match(found))
					return found;
				found = Find(control, match);
				if (found != null)
					return found;
			}
			return null;
		}

		/// <summary>
		/// A field of the designer's own classes, which keep their controls private.
		/// </summary>
		internal static T Field<T>(object owner, string name)
		{
			return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
		}

		internal static void Call(object owner, string method, params object[] arguments)
		{
			owner.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(owner, arguments);
		}

		/// <summary>
		/// Writes a model of the sample assembly with the class Item and its fields Name and
		/// Handle (Handle's type is not persistable), and opens it in the designer.
		/// </summary>
		internal static string OpenSample(string name)
		{
			string fileName = Path.Combine(Folder, name + "." + Model.DefaultExtension);
			Run(delegate
			{
				Model model = new Model();
				AssemblyElement assembly = model.AddNewAssembly(SampleAssembly, true);
				ClassElement item = model.AddNewClass((NamespaceElement)assembly.Elements.Find("Sample"), "Item");
				model.AddNewField(item, "Name");
				model.AddNewField(item, "Handle");
				model.Save(fileName);

				IDE.Close();
				Call(MainForm, "OpenFile", fileName);
			});
			return fileName;
		}

		internal static TreeView Tree
		{
			get { return Field<TreeView>(IDE.ModelView, "tvModelView"); }
		}

		/// <summary>
		/// The model view's tree as indented lines of node text.
		/// </summary>
		internal static string TreeText()
		{
			return Get(delegate
			{
				System.Text.StringBuilder text = new System.Text.StringBuilder();
				Action<TreeNodeCollection, string> write = null;
				write = delegate(TreeNodeCollection nodes, string indent)
				{
					foreach (TreeNode node in nodes)
					{
						text.Append(indent).Append(node.Text).Append('\n');
						write(node.Nodes, indent + " ");
					}
				};
				write(Tree.Nodes, "");
				return text.ToString();
			});
		}

		internal static ToolStripMenuItem MenuItem(string menu, string item)
		{
			ToolStripMenuItem top = (ToolStripMenuItem)MainForm.MainMenuStrip.Items[menu];
			return (ToolStripMenuItem)top.DropDownItems[item];
		}
	}
}

using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FENLEVIA.Karvonite.Modeling;
using ModelDesigner.Tools;
using TD.SandDock;
using Xunit;
using static Karvonite.Tests.Designer.DesignerUi;
using IDE = ModelDesigner.Properties.IDEConfiguration;

namespace Karvonite.Tests.Designer
{
	/// <summary>
	/// Each job of the designer, run through its own menu item or handler.
	/// </summary>
	public class DesignerTests
	{
		/// <summary>
		/// First throws when no element has the name, so a wrong name fails the test at once.
		/// </summary>
		static void Select<T>(string name) where T : ModelElement
		{
			Run(delegate { IDE.ModelView.Select(IDE.Model.GetElements(typeof(T)).First(e => e.Name == name)); });
		}

		static void ClickItem(string menuItem, string item)
		{
			Run(delegate { Field<ToolStripMenuItem>(IDE.ModelView, menuItem).DropDownItems.Cast<ToolStripItem>().First(i => i.Text == item).PerformClick(); });
		}

		[Fact]
		public void StartRestoresTheSavedLayoutAndOpensTheNewestModel()
		{
			string fileName = OpenSample("start");
			DockableWindow errorList = Field<DockableWindow>(MainForm, "dwErrorList");
			// Collapse the window, save the layout through the closing handler, then close the
			// model and undo the collapse. Loading must bring both back from the saved state.
			Run(delegate { errorList.Collapsed = true; });
			Run(delegate { Call(MainForm, "formIDE_FormClosing", MainForm, new FormClosingEventArgs(CloseReason.UserClosing, false)); });
			Run(delegate
			{
				IDE.Close();
				errorList.Collapsed = false;
			});

			Run(delegate { Call(MainForm, "formIDE_Load", MainForm, EventArgs.Empty); });

			Assert.Equal(fileName, IDE.Model.FileName);
			Assert.True(errorList.Collapsed);
			// Docked again so later tests start from the usual layout.
			Run(delegate { errorList.Collapsed = false; });
		}

		[Fact]
		public void FileOpenShowsTheModelTree()
		{
			string fileName = OpenSample("open");
			Run(delegate { IDE.Close(); });

			// The strings after the action answer the dialogs it opens, in order; "Open|" with a
			// file name answers the file dialog.
			Run(delegate { MenuItem("tsmiFile", "tsmiFileOpen").PerformClick(); }, "Open|" + fileName);

			Assert.Equal("open.kvtmodel - Persistence Model Designer", MainForm.Text);
			// Each level of the tree is indented by one more space.
			Assert.Equal("Persistence Model\n Sample\n  References\n   mscorlib\n  Sample\n   Item\n    Handle\n    Name\n", TreeText());
			Run(delegate { Tree.SelectedNode = Tree.Nodes[0]; });
			object shown = Field<PropertyGrid>(IDE.PropertiesWindow, "propertyGrid").SelectedObject;
			// On the model node, only FileName and ReferencePaths are browsable.
			Assert.Equal(new[] { "FileName", "ReferencePaths" },
				TypeDescriptor.GetProperties(shown, new Attribute[] { BrowsableAttribute.Yes }).Cast<PropertyDescriptor>().Select(p => p.Name).OrderBy(n => n));
		}

		[Fact]
		public void NewModelGetsAnAssemblyWithItsNamespaces()
		{
			Run(delegate { IDE.Close(); });
			Run(delegate { MenuItem("tsmiFile", "tsmiFileNew").PerformClick(); }, "OK");

			// "Yes" answers the question that follows picking the file.
			Run(delegate { MenuItem("tsmiModel", "tsmiModelAddAssembly").PerformClick(); }, "Open|" + SampleAssembly, "Yes");

			Assert.Equal("Persistence Model\n Sample\n  References\n   mscorlib\n  Sample\n", TreeText());
		}

		[Fact]
		public void ElementsAreAddedRenamedAndDeletedWithUndoAndRedo()
		{
			OpenSample("edit");
			Select<NamespaceElement>("Sample");
			ClickItem("tsmiAddClass", "Book");
			Select<ClassElement>("Book");
			ClickItem("tsmiAddField", "Isbn");
			Select<FieldElement>("Isbn");

			// Rename through the Properties window's name box.
			Run(delegate
			{
				Field<TextBox>(IDE.PropertiesWindow, "tbName").Text = "Code";
				Call(IDE.PropertiesWindow, "Rename");
			});
			Assert.Equal("Code", IDE.ModelView.SelectedElement.Name);

			// The Undo text is set only when the menu opens, so the opening handler runs before
			// Text is read.
			Run(delegate { Call(MainForm, "DropDownOpeningHandlingMethod", MenuItem("tsmiEdit", "tsmiEditUndo").OwnerItem, EventArgs.Empty); });
			Assert.Equal("U&ndo | " + IDE.Model.UndoEngine.UndoActionName, MenuItem("tsmiEdit", "tsmiEditUndo").Text);
			Run(delegate { MenuItem("tsmiEdit", "tsmiEditUndo").PerformClick(); });
			// Undo brings back the old name Isbn.
			Assert.NotNull(Get(() => IDE.Model.GetElements(typeof(FieldElement)).FirstOrDefault(e => e.Name == "Isbn")));
			Run(delegate { MenuItem("tsmiEdit", "tsmiEditRedo").PerformClick(); });
			Assert.Contains("    Code\n", TreeText());

			// A deleted class comes back with the field it holds.
			Select<ClassElement>("Book");
			Run(delegate { Field<ToolStripMenuItem>(IDE.ModelView, "tsmiDelete").PerformClick(); }, "Yes");
			Assert.DoesNotContain("Book", TreeText());
			Run(delegate { MenuItem("tsmiEdit", "tsmiEditUndo").PerformClick(); });
			Assert.Contains("   Book\n    Code\n", TreeText());
		}

		[Fact]
		public void DragMovesAClassToAnotherNamespace()
		{
			OpenSample("drag");
			AssemblyElement assembly = Get(() => (AssemblyElement)IDE.Model.GetElements(typeof(AssemblyElement)).First());
			NamespaceElement other = Get(() => IDE.Model.AddNewNamespace(assembly, "Other"));
			ModelElement item = Get(() => IDE.Model.GetElements(typeof(ClassElement)).First());
			DataObject data = new DataObject(typeof(ModelElement).FullName, item);
			Func<ModelElement, DragEventArgs> dragOver = delegate(ModelElement target)
			{
				return Get(delegate
				{
					IDE.ModelView.Select(target);
					System.Drawing.Point point = Tree.PointToScreen(Tree.SelectedNode.Bounds.Location);
					// Two pixels inside the node's corner, so the point lands on the node itself.
					DragEventArgs e = new DragEventArgs(data, 0, point.X + 2, point.Y + 2, DragDropEffects.Move | DragDropEffects.Link, DragDropEffects.None);
					Call(IDE.ModelView, "tvModelView_DragOver", Tree, e);
					return e;
				});
			};

			// A class may be dropped on a namespace but not on an assembly.
			Assert.Equal(DragDropEffects.None, dragOver(assembly).Effect);
			DragEventArgs drop = dragOver(other);
			Assert.Equal(DragDropEffects.Move, drop.Effect);
			// Under Mono the drop may come after DoDragDrop has returned and selected the dragged class again.
			Run(delegate { IDE.ModelView.Select(item); });
			Run(delegate { Call(IDE.ModelView, "tvModelView_DragDrop", Tree, drop); });

			Assert.Contains("  Other\n   Item\n", TreeText());
		}

		[Fact]
		public void BatchAddLeavesNothingToAdd()
		{
			OpenSample("batch");
			Select<ClassElement>("Item");

			Run(delegate { Field<ToolStripMenuItem>(IDE.ModelView, "tsmiBatchAdd").PerformClick(); }, "Add");

			Assert.Contains("    Count\n", TreeText());
			// After batch add, no field is left to offer.
			Assert.Empty(Field<ToolStripMenuItem>(IDE.ModelView, "tsmiAddField").DropDownItems);
		}

		[Fact]
		public void BadNameOnRenameIsReportedAndLeavesTheName()
		{
			OpenSample("rename");
			Select<ClassElement>("Item");

			Run(delegate
			{
				TreeNode node = Tree.SelectedNode;
				// The "OK" dismisses the message that reports the bad name.
				Call(IDE.ModelView, "tvModelView_AfterLabelEdit", Tree, new NodeLabelEditEventArgs(node, "bad name!"));
			}, "OK");

			Assert.Equal("Item", IDE.ModelView.SelectedElement.Name);
		}

		[Fact]
		public void SaveAsThenOpenAgainGivesTheSameTree()
		{
			OpenSample("save");
			Select<ClassElement>("Item");
			ClickItem("tsmiAddField", "Count");
			string tree = TreeText();
			string fileName = Path.Combine(Folder, "saved.kvtmodel");

			Run(delegate { MenuItem("tsmiFile", "tsmiFileSaveAs").PerformClick(); }, "Save|" + fileName);
			Assert.Equal("saved.kvtmodel - Persistence Model Designer", MainForm.Text);
			Run(delegate { MenuItem("tsmiFile", "tsmiFileClose").PerformClick(); });
			Assert.Null(IDE.Model);
			Assert.Equal("", Field<TextBox>(IDE.PropertiesWindow, "tbName").Text);
			Run(delegate { Call(MainForm, "OpenFile", fileName); });

			Assert.Equal(tree, TreeText());
			Assert.Equal(fileName, IDE.RecentModels.GetFileNames()[0]);
			// Saving also writes a settings file next to the model, with the same name and a
			// .kvtmodelsettings extension.
			Assert.True(File.Exists(Path.ChangeExtension(fileName, "kvtmodelsettings")));
		}

		[Fact]
		public void ReadOnlyFileIsNotSaved()
		{
			string fileName = OpenSample("readonly");
			Select<ClassElement>("Item");
			ClickItem("tsmiAddField", "Count");
			// Cleared in finally; otherwise a later run cannot overwrite or delete the sample.
			File.SetAttributes(fileName, FileAttributes.ReadOnly);
			try
			{
				Run(delegate { MenuItem("tsmiFile", "tsmiFileSave").PerformClick(); }, "OK");
				// Save As onto the same file: the dialog asks to overwrite, then the same warning.
				Run(delegate { MenuItem("tsmiFile", "tsmiFileSaveAs").PerformClick(); }, "Save|" + fileName, "OK", "OK");
				Assert.NotEqual("File Saved", Field<ToolStripStatusLabel>(MainForm, "tsslStatus").Text);
				// Yes to saving changes that can't be saved leaves the model open.
				Run(delegate { MenuItem("tsmiFile", "tsmiFileClose").PerformClick(); }, "Yes", "OK");

				Assert.True(IDE.Model.Modified);
				Assert.DoesNotContain("Count", File.ReadAllText(fileName));
			}
			finally
			{
				File.SetAttributes(fileName, FileAttributes.Normal);
			}
		}

		[Fact]
		public void MissingRecentFileIsOfferedToLeaveTheList()
		{
			string fileName = Path.Combine(Folder, "gone.kvtmodel");
			Run(delegate
			{
				IDE.RecentModels.Add(fileName);
				Call(MainForm, "PrepareFileMenuHandlingMethod", MainForm, EventArgs.Empty);
			});

			// "Yes" agrees to drop the missing file from the list.
			Run(delegate { MenuItem("tsmiFile", "tsmiFileRecentModels").DropDownItems[0].PerformClick(); }, "Yes");

			Assert.DoesNotContain(fileName, IDE.RecentModels.GetFileNames());
		}

		[Fact]
		public void ErrorListSelectsTheElementOfAnError()
		{
			OpenSample("errors");
			DataGridView grid = Field<DataGridView>(IDE.ErrorList, "dataGridView1");
			// The "errors" sample has exactly one error, on the field Handle.
			Assert.Equal(1, IDE.ErrorList.ErrorCount);
			Assert.True(Field<ToolStripStatusLabel>(MainForm, "tsslErrors").Visible);

			Run(delegate
			{
				grid.Rows[0].Selected = true;
				Call(IDE.ErrorList, "tsmiSelectOnModelView_Click", grid, EventArgs.Empty);
			});
			Assert.Equal("Handle", IDE.ModelView.SelectedElement.Name);

			Run(delegate { Call(IDE.ErrorList, "tsmiShowErrorHelp_Click", grid, EventArgs.Empty); }, "OK");

			// A selected row hidden by its filter is no selection for the context menu.
			ToolStripButton errors = Field<ToolStripButton>(IDE.ErrorList, "tsbErrors");
			// The filter is switched back in finally so that later tests see every row.
			Run(delegate { Call(IDE.ErrorList, "dataGridView1_CellClick", grid, new DataGridViewCellEventArgs(0, 0)); });
			Run(delegate { errors.PerformClick(); });
			try
			{
				Run(delegate { Field<ToolStripMenuItem>(IDE.ErrorList, "tsmiSelectOnModelView").PerformClick(); });
			}
			finally
			{
				Run(delegate { errors.PerformClick(); });
			}
		}

		[Fact]
		public void FindListsTheMatchesAndSelectsOne()
		{
			OpenSample("find");
			ListView results = Field<ListView>(Field<Find>(MainForm, "findResults1"), "lvResults");

			// An empty search does not close the dialog.
			Run(delegate { MenuItem("tsmiEdit", "tsmiEditFind").PerformClick(); }, "Find|", "Cancel");
			Run(delegate { MenuItem("tsmiEdit", "tsmiEditFind").PerformClick(); }, "Find|andl");

			Assert.Equal("Handle", results.Items.Cast<ListViewItem>().Single().Text);
			Run(delegate
			{
				results.Items[0].Selected = true;
				Call(results, "OnItemActivate", EventArgs.Empty);
			});
			Assert.Equal("Handle", IDE.ModelView.SelectedElement.Name);
		}

		[Fact]
		public void WindowHideAndResetWindowLayout()
		{
			DockableWindow errorList = Field<DockableWindow>(MainForm, "dwErrorList");
			// Show the error list first, so that Hide has a visible window to act on.
			Run(delegate { IDE.Commands["View.ErrorList"].Execute(); });

			Run(delegate { MenuItem("windowToolStripMenuItem", "tsmiWindowHide").PerformClick(); });
			Assert.Equal(DockSituation.None, errorList.DockSituation);

			Run(delegate { MenuItem("windowToolStripMenuItem", "tsmiWindowResetWindowLayout").PerformClick(); });
			Assert.Equal(DockSituation.Docked, errorList.DockSituation);
		}
	}
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using FENLEVIA.Karvonite.Modeling;
using MP.Environment;
using ModelDesigner.Documents;
using ModelDesigner.Tools;
using TD.SandDock;

namespace ModelDesigner.Properties
{
	/// <summary>
	/// The designer's shared state: the main window, the open model, the tools and documents, and
	/// the settings kept between runs.
	/// </summary>
	internal static class IDEConfiguration
	{
		private static String[] args = new String[0];
		private static Model model;
		private static ModelViewDocument modelView;
		private static RecentModelList recentModels = new RecentModelList();
		private static XmlWriterSettings xmlWriterSettings = new XmlWriterSettings { Indent = true };

		/// <summary>
		/// Raised after a model is opened or created; Model is already set.
		/// </summary>
		internal static event EventHandler ModelFileOpened;

		/// <summary>
		/// Raised after the model is closed; Model is already null.
		/// </summary>
		internal static event EventHandler ModelFileClosed;

		/// <summary>
		/// The command line arguments.
		/// </summary>
		internal static String[] Args
		{
			get { return args; }
			set { args = value; }
		}

		internal static CommandManager Commands { get; set; }

		internal static DocumentManager DocumentManager { get; set; }

		/// <summary>
		/// The target of the Edit menu: the active document or tool, or null.
		/// </summary>
		internal static IEditCommands EditCommands { get; set; }

		internal static ErrorList ErrorList { get; set; }

		internal static formIDE MainForm { get; set; }

		/// <summary>
		/// The open model, or null.
		/// </summary>
		internal static Model Model
		{
			get { return model; }
		}

		/// <summary>
		/// The model view document, created when first asked for.
		/// </summary>
		internal static ModelViewDocument ModelView
		{
			get
			{
				if (modelView == null)
					modelView = new ModelViewDocument();

				return modelView;
			}
		}

		internal static PropertiesWindow PropertiesWindow { get; set; }

		internal static RecentModelList RecentModels
		{
			get { return recentModels; }
		}

		internal static XmlWriterSettings XmlWriterSettings
		{
			get { return xmlWriterSettings; }
		}

		/// <summary>
		/// The file that keeps the window layout and the recent models, in the user's application
		/// data folder.
		/// </summary>
		private static String SettingsFileName
		{
			get
			{
				return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
					"Persistence Model Designer"), "Environment.xml");
			}
		}

		/// <summary>
		/// Closes the open model, if any.
		/// </summary>
		internal static void Close()
		{
			if (model == null)
				return;

			model = null;

			if (ModelFileClosed != null)
				ModelFileClosed(null, EventArgs.Empty);
		}

		/// <summary>
		/// Makes the given model the open one, closing the previous.
		/// </summary>
		internal static void New(Model newModel)
		{
			Close();

			model = newModel;

			if (ModelFileOpened != null)
				ModelFileOpened(null, EventArgs.Empty);
		}

		/// <summary>
		/// Opens a model file and puts it first in the recent models.
		/// </summary>
		internal static void Open(String fileName)
		{
			New(Model.Open(fileName));
			RecentModels.Add(fileName);
		}

		/// <summary>
		/// Restores the window layout and the recent models saved by Save.
		/// </summary>
		internal static void Load(Form form, SandDockManager manager)
		{
			if (!File.Exists(SettingsFileName))
				return;

			XmlDocument document = new XmlDocument();
			document.XmlResolver = null;
			document.Load(SettingsFileName);
			XmlElement root = document.DocumentElement;

			XmlElement window = root["Window"];
			form.StartPosition = FormStartPosition.Manual;
			form.Bounds = new System.Drawing.Rectangle(XmlConvert.ToInt32(window.GetAttribute("X")), XmlConvert.ToInt32(window.GetAttribute("Y")),
				XmlConvert.ToInt32(window.GetAttribute("Width")), XmlConvert.ToInt32(window.GetAttribute("Height")));
			form.WindowState = (FormWindowState)Enum.Parse(typeof(FormWindowState), window.GetAttribute("State"));

			foreach (XmlElement node in root["DockWindows"])
			{
				DockableWindow dockableWindow = manager.FindControl(XmlConvert.ToGuid(node.GetAttribute("Guid"))) as DockableWindow;
				if (dockableWindow == null)
					continue;

				DockSituation situation = (DockSituation)Enum.Parse(typeof(DockSituation), node.GetAttribute("Situation"));
				if (situation == DockSituation.None)
					dockableWindow.Close();
				else if (situation == DockSituation.Floating)
					dockableWindow.OpenFloating();
				else
				{
					dockableWindow.Open();
					dockableWindow.Collapsed = XmlConvert.ToBoolean(node.GetAttribute("Collapsed"));
				}
			}

			List<String> fileNames = new List<String>();
			foreach (XmlElement node in root["RecentModels"])
				fileNames.Add(node.InnerText);

			RecentModels.Clear();
			for (int index = fileNames.Count - 1; index >= 0; index--)
				RecentModels.Add(fileNames[index]);
		}

		/// <summary>
		/// Saves the window layout and the recent models for the next run.
		/// </summary>
		internal static void Save(Form form, SandDockManager manager)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(SettingsFileName));

			System.Drawing.Rectangle bounds = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;

			using (XmlWriter writer = XmlWriter.Create(SettingsFileName, XmlWriterSettings))
			{
				writer.WriteStartElement("Environment");

				writer.WriteStartElement("Window");
				writer.WriteAttributeString("State", form.WindowState == FormWindowState.Minimized ? FormWindowState.Normal.ToString() : form.WindowState.ToString());
				writer.WriteAttributeString("X", XmlConvert.ToString(bounds.X));
				writer.WriteAttributeString("Y", XmlConvert.ToString(bounds.Y));
				writer.WriteAttributeString("Width", XmlConvert.ToString(bounds.Width));
				writer.WriteAttributeString("Height", XmlConvert.ToString(bounds.Height));
				writer.WriteEndElement();

				writer.WriteStartElement("DockWindows");
				foreach (DockControl dockControl in manager.GetDockControls())
				{
					DockableWindow dockableWindow = dockControl as DockableWindow;
					if (dockableWindow == null)
						continue;

					writer.WriteStartElement("DockWindow");
					writer.WriteAttributeString("Guid", XmlConvert.ToString(dockableWindow.Guid));
					writer.WriteAttributeString("Situation", dockableWindow.DockSituation.ToString());
					writer.WriteAttributeString("Collapsed", XmlConvert.ToString(dockableWindow.Collapsed));
					writer.WriteEndElement();
				}
				writer.WriteEndElement();

				writer.WriteStartElement("RecentModels");
				foreach (String fileName in RecentModels.GetFileNames())
					writer.WriteElementString("Model", fileName);
				writer.WriteEndElement();

				writer.WriteEndElement();
			}
		}
	}

	/// <summary>
	/// The model files opened or saved lately, newest first.
	/// </summary>
	internal sealed class RecentModelList
	{
		private List<String> fileNames = new List<String>();

		internal Int32 Count
		{
			get { return fileNames.Count; }
		}

		/// <summary>
		/// Puts the file first, removing an older entry for it.
		/// </summary>
		internal void Add(String fileName)
		{
			fileName = Path.GetFullPath(fileName);
			fileNames.Remove(fileName);
			fileNames.Insert(0, fileName);
		}

		internal void Clear()
		{
			fileNames.Clear();
		}

		internal String[] GetFileNames()
		{
			return fileNames.ToArray();
		}

		internal void Remove(String fileName)
		{
			fileNames.Remove(fileName);
		}
	}
}

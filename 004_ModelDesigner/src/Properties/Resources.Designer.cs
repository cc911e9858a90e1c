namespace ModelDesigner.Properties
{
	using System.Drawing;
	using System.Resources;

	/// <summary>
	/// The designer's images, read from Resources.resx (blank 16x16 placeholders).
	/// </summary>
	internal class Resources
	{
		private static ResourceManager resourceMan;

		private static ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
					resourceMan = new ResourceManager("ModelDesigner.Properties.Resources", typeof(Resources).Assembly);
				return resourceMan;
			}
		}

		private static Bitmap GetBitmap(string name)
		{
			return (Bitmap)ResourceManager.GetObject(name);
		}

		internal static Bitmap AddAssembly { get { return GetBitmap("AddAssembly"); } }
		internal static Bitmap BatchAdd { get { return GetBitmap("BatchAdd"); } }
		internal static Bitmap Class { get { return GetBitmap("Class"); } }
		internal static Bitmap ClassWarning { get { return GetBitmap("ClassWarning"); } }
		internal static Bitmap CloseAllDocuments { get { return GetBitmap("CloseAllDocuments"); } }
		internal static Bitmap ConvertToProperty { get { return GetBitmap("ConvertToProperty"); } }
		internal static Bitmap ConverttoField { get { return GetBitmap("ConverttoField"); } }
		internal static Bitmap Delete { get { return GetBitmap("Delete"); } }
		internal static Bitmap DisplayFullSignature { get { return GetBitmap("DisplayFullSignature"); } }
		internal static Bitmap DisplayName { get { return GetBitmap("DisplayName"); } }
		internal static Bitmap DisplayNameAndType { get { return GetBitmap("DisplayNameAndType"); } }
		internal static Bitmap ErrorHelp { get { return GetBitmap("ErrorHelp"); } }
		internal static Bitmap ErrorList { get { return GetBitmap("ErrorList"); } }
		internal static Bitmap Field { get { return GetBitmap("Field"); } }
		internal static Bitmap FieldWarning { get { return GetBitmap("FieldWarning"); } }
		internal static Bitmap FindElement { get { return GetBitmap("FindElement"); } }
		internal static Bitmap FindElementResults { get { return GetBitmap("FindElementResults"); } }
		internal static Bitmap GoToBaseClass { get { return GetBitmap("GoToBaseClass"); } }
		internal static Bitmap GoToDerivedClass { get { return GetBitmap("GoToDerivedClass"); } }
		internal static Bitmap Help { get { return GetBitmap("Help"); } }
		internal static Bitmap HelpIndex { get { return GetBitmap("HelpIndex"); } }
		internal static Bitmap InternalClass { get { return GetBitmap("InternalClass"); } }
		internal static Bitmap InternalClassWarning { get { return GetBitmap("InternalClassWarning"); } }
		internal static Bitmap InternalField { get { return GetBitmap("InternalField"); } }
		internal static Bitmap InternalFieldWarning { get { return GetBitmap("InternalFieldWarning"); } }
		internal static Bitmap InternalProperty { get { return GetBitmap("InternalProperty"); } }
		internal static Bitmap InternalPropertyWarning { get { return GetBitmap("InternalPropertyWarning"); } }
		internal static Bitmap InternalStructure { get { return GetBitmap("InternalStructure"); } }
		internal static Bitmap ModelError { get { return GetBitmap("ModelError"); } }
		internal static Bitmap ModelHint { get { return GetBitmap("ModelHint"); } }
		internal static Bitmap ModelView { get { return GetBitmap("ModelView"); } }
		internal static Bitmap ModelWarning { get { return GetBitmap("ModelWarning"); } }
		internal static Bitmap Namespace_ { get { return GetBitmap("Namespace_"); } }
		internal static Bitmap New { get { return GetBitmap("New"); } }
		internal static Bitmap Open { get { return GetBitmap("Open"); } }
		internal static Bitmap OpenDocument { get { return GetBitmap("OpenDocument"); } }
		internal static Bitmap PrivateField { get { return GetBitmap("PrivateField"); } }
		internal static Bitmap PrivateFieldWarning { get { return GetBitmap("PrivateFieldWarning"); } }
		internal static Bitmap PrivateProperty { get { return GetBitmap("PrivateProperty"); } }
		internal static Bitmap PrivatePropertyWarning { get { return GetBitmap("PrivatePropertyWarning"); } }
		internal static Bitmap PropertiesWindow { get { return GetBitmap("PropertiesWindow"); } }
		internal static Bitmap Property { get { return GetBitmap("Property"); } }
		internal static Bitmap PropertyWarning { get { return GetBitmap("PropertyWarning"); } }
		internal static Bitmap ProtectedField { get { return GetBitmap("ProtectedField"); } }
		internal static Bitmap ProtectedFieldWarning { get { return GetBitmap("ProtectedFieldWarning"); } }
		internal static Bitmap ProtectedProperty { get { return GetBitmap("ProtectedProperty"); } }
		internal static Bitmap ProtectedPropertyWarning { get { return GetBitmap("ProtectedPropertyWarning"); } }
		internal static Bitmap Redo { get { return GetBitmap("Redo"); } }
		internal static Bitmap ReferencePaths { get { return GetBitmap("ReferencePaths"); } }
		internal static Bitmap Refresh { get { return GetBitmap("Refresh"); } }
		internal static Bitmap Rename { get { return GetBitmap("Rename"); } }
		internal static Bitmap Save { get { return GetBitmap("Save"); } }
		internal static Bitmap SaveAs { get { return GetBitmap("SaveAs"); } }
		internal static Bitmap SelectOnModelView { get { return GetBitmap("SelectOnModelView"); } }
		internal static Bitmap Structure { get { return GetBitmap("Structure"); } }
		internal static Bitmap Undo { get { return GetBitmap("Undo"); } }
	}
}

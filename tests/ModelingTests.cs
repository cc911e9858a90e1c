/*
 * Tests Model the way the designer uses it, against a small assembly compiled into a temporary
 * folder. Each test instance makes a fresh folder, compiles the Park source into Park.dll there,
 * adds that assembly to a new Model, and keeps the Park namespace element for adding types;
 * Dispose deletes the folder. The tests add, promote, rename, move and delete elements through
 * Model and its undo engine, recompile the assembly and refresh to see validation change, and save
 * and reopen model files. The last test saves the model and stores a Ride through ObjectSpace.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using FENLEVIA.Karvonite;
using FENLEVIA.Karvonite.Modeling;
using FENLEVIA.Karvonite.PersistenceBoundaries;
using Microsoft.CSharp;
using Xunit;

namespace Karvonite.Tests.Modeling
{
	/// <summary>
	/// Drives Model as the designer does, on a small assembly compiled into a temporary folder.
	/// </summary>
	public class ModelingTests : IDisposable
	{
		/// <summary>
		/// Each type gives a case: Ride has an object field (tag) and a field of the structure
		/// Ticket, Yard has protected internal members and a two-dimensional array, and Pens and
		/// Pigs are lists of each other.
		/// </summary>
		const string Source = @"
namespace Park
{
	public class Ride { public int height; public object tag; public Ticket ticket; public string Name { get; set; } }
	public struct Ticket { public decimal Price; }
	public class Yard { protected internal int gate; public int[,] grid; public Pens pens; protected internal string Sign { get; set; } }
	public class Pens : System.Collections.Generic.List<Pigs> { }
	public class Pigs : System.Collections.Generic.List<Pens> { }
}
namespace Park.Staff { public class Guard { public int badge; } }";

		/// <summary>
		/// xUnit makes a new instance for each test, so every test gets its own folder and its own
		/// Park.dll.
		/// </summary>
		readonly string folder = Path.Combine(Path.GetTempPath(), "modeling-" + Guid.NewGuid().ToString("N"));
		readonly string assemblyFile;
		readonly Model model = new Model();
		readonly AssemblyElement assembly;
		readonly NamespaceElement park;

		public ModelingTests()
		{
			// The folder must exist before Compile writes into it, and the assembly must be in the
			// model before the Park namespace can be found in it.
			Directory.CreateDirectory(folder);
			assemblyFile = Compile(Source);
			assembly = model.AddNewAssembly(assemblyFile, true);
			park = (NamespaceElement)assembly.Elements.Find("Park");
		}

		public void Dispose()
		{
			Directory.Delete(folder, true);
		}

		/// <summary>
		/// Always writes Park.dll in the folder, so calling it again replaces the assembly the
		/// model already refers to; the refresh test changes the types this way.
		/// </summary>
		string Compile(string source)
		{
			CompilerParameters parameters = new CompilerParameters();
			parameters.OutputAssembly = Path.Combine(folder, "Park.dll");
			CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(parameters, source);
			Assert.False(results.Errors.HasErrors);
			return parameters.OutputAssembly;
		}

		/// <summary>
		/// Reduces an element's errors to their numbers so a test can compare them with one array.
		/// </summary>
		static int[] ErrorNumbers(ModelElement element)
		{
			return element.Errors.Select(e => e.ErrorNumber).ToArray();
		}

		/// <summary>
		/// The starting point that most tests share: class Ride with the field height and the
		/// property Name, added in that order.
		/// </summary>
		ClassElement AddRide()
		{
			ClassElement ride = model.AddNewClass(park, "Ride");
			model.AddNewField(ride, "height");
			model.AddNewProperty(ride, "Name");
			return ride;
		}

		[Fact]
		public void NewModelGetsAssemblyNamespacesTypesAndMembers()
		{
			Assert.Equal(new[] { "Park", "Park.Staff" }, assembly.Elements.Select(e => e.Name).ToArray());
			ClassElement ride = AddRide();
			FieldElement ticket = model.AddNewField(ride, "ticket");
			// A field of a structure that the model does not hold is not persistable, until it does.
			Assert.Equal(new[] { ModelElementError.FieldTypeIsNotPersistable }, ErrorNumbers(ticket));
			StructElement ticketType = model.AddNewStructure(park, "Ticket");
			model.AddNewField(ticketType, "Price");

			Assert.Empty(model.Errors);
			Assert.Equal("Persistent Structure", ticketType.Kind);
			Assert.Same(ride, model.FindTypeElement("Park.Ride", "Park"));
			Assert.Equal(new[] { "height", "Name", "ticket" }, ride.Elements.Select(e => e.Name).ToArray());
			// The backing field of the auto-implemented Name is not offered.
			Assert.Equal(new[] { "height", "tag", "ticket" }, ride.MappedType.DeclaredFields.Select(f => f.Name).OrderBy(n => n).ToArray());
			// Nine elements: the assembly, the namespaces Park and Park.Staff, Ride with height,
			// Name and ticket, and Ticket with Price.
			Assert.Equal(9, model.GetElements(typeof(ModelElement)).Count());

			// Protected internal members, a two-dimensional array and collections of each other.
			IMappedType yard = assembly.MappedAssembly.GetType("Park.Yard");
			Assert.Equal(MemberVisibility.ProtectedInternal, yard.GetDeclaredField("gate").MemberVisibility);
			Assert.Equal(MemberVisibility.ProtectedInternal, yard.GetDeclaredProperty("Sign").MemberVisibility);
			Assert.Equal("Int32", yard.GetDeclaredField("grid").FieldType.CollectionItemType.Name);
			Assert.Equal("Pigs", yard.GetDeclaredField("pens").FieldType.CollectionItemType.Name);
		}

		[Fact]
		public void PromotesPropertyToFieldAndBackKeepingTheId()
		{
			ClassElement ride = AddRide();
			PropertyElement name = (PropertyElement)ride.Elements.Find("Name");

			// The property becomes the field tag under the same id, so Name leaves Ride and the id
			// now finds the field.
			FieldElement field = model.PromoteToField(name, "tag");
			Assert.Equal(name.Id, field.Id);
			Assert.Null(ride.Elements.Find("Name"));
			Assert.Same(field, model.FindElement(name.Id));

			PropertyElement property = model.PromoteToProperty(field, "Name");
			Assert.Equal(name.Id, property.Id);
			// The promoted property comes back after height, where Name was before.
			Assert.Equal(new[] { "height", "Name" }, ride.Elements.Select(e => e.Name).ToArray());
		}

		[Fact]
		public void RenameDeleteMoveAndPropertyChangesAreUndoneAndRedone()
		{
			ClassElement ride = AddRide();
			FieldElement height = (FieldElement)ride.Elements.Find("height");
			int undone = 0;
			model.Undone += delegate { undone++; };

			// "1st" does not start with a letter or underscore, and "Name" is already taken by
			// Ride's property, so both renames are refused.
			Assert.Throws<InvalidNameException>(() => height.Name = "1st");
			Assert.Throws<InvalidNameException>(() => height.Name = "Name");
			height.Name = "tag";
			Assert.Equal("Rename Persistent Field 'height' to 'tag'", model.UndoEngine.UndoActionName);
			model.UndoEngine.Undo();
			Assert.Equal("height", height.Name);
			model.UndoEngine.Redo();
			Assert.Equal("tag", height.Name);

			// Deleting removes the element from the model, so its id finds nothing until the
			// delete is undone.
			height.Delete();
			Assert.Null(model.FindElement(height.Id));
			model.UndoEngine.Undo();
			Assert.Same(ride, height.Parent);
			Assert.Same(height, model.FindElement(height.Id));
			model.UndoEngine.Redo();
			Assert.Null(height.Parent);
			// Undoes the redone delete so height is back in Ride for the move below.
			model.UndoEngine.Undo();

			// The designer's drag and drop: one scope, one step.
			ClassElement guard = model.AddNewClass((NamespaceElement)assembly.Elements.Find("Park.Staff"), "Guard");
			model.UndoEngine.BeginUndoScope("Move");
			ride.Elements.Remove(height);
			guard.Elements.Add(height);
			// Without the scope, Remove and Add would be two undo steps and one Undo would leave
			// height in neither class.
			model.UndoEngine.EndUndoScope();
			model.UndoEngine.Undo();
			Assert.Same(ride, height.Parent);
			Assert.Empty(guard.Elements);

			// A change of an element's setting is an undo step like a rename.
			ride.ChangeTracking = ChangeTrackingMode.AutomaticOnly;
			model.UndoEngine.Undo();
			Assert.Equal(ChangeTrackingMode.Default, ride.ChangeTracking);
			// There are five Undo calls above, yet Undone counts seven.
			Assert.Equal(7, undone);
			// Undoing the last change does not clear Modified.
			Assert.True(model.Modified);
		}

		[Fact]
		public void ValidationReportsUnpersistableMembersAndTypesGoneAfterRefresh()
		{
			ClassElement ride = AddRide();
			FieldElement tag = model.AddNewField(ride, "tag");
			ClassElement guard = model.AddNewClass((NamespaceElement)assembly.Elements.Find("Park.Staff"), "Guard");
			Assert.Equal(new[] { ModelElementError.FieldTypeIsNotPersistable }, ErrorNumbers(tag));
			Assert.Empty(guard.Errors);

			// The new Park.dll has Keeper instead of Guard; after Refresh the Guard element stays
			// in the model but maps to no type.
			Compile(Source.Replace("class Guard", "class Keeper"));
			model.Refresh();
			Assert.Equal(new[] { ModelElementError.TypeNotFound }, ErrorNumbers(guard));
			Assert.Null(guard.MappedType);
			// Two errors: tag's unpersistable type and Guard's missing type.
			Assert.Equal(2, model.Errors.Count);
		}

		[Fact]
		public void MissingAssemblyFileIsKeptWithAFatalErrorAndMakesTheFileInvalid()
		{
			// A path with no file behind it is still added, as an element with no mapped assembly
			// and a fatal error.
			AssemblyElement missing = model.AddNewAssembly(Path.Combine(folder, "Gone.dll"), true);
			Assert.Null(missing.MappedAssembly);
			Assert.Equal(new[] { ModelElementError.AssemblyNotFound }, ErrorNumbers(missing));
			Assert.Equal(ErrorLevel.FatalError, missing.Errors[0].ErrorLevel);
			Assert.NotNull(ErrorHelpProvider.GetErrorDescription(ModelElementError.AssemblyNotFound));

			string file = Path.Combine(folder, "invalid." + Model.DefaultExtension);
			model.Save(file);
			// The fatal error is written into the saved file as an invalid model.
			Assert.Contains("IsValid=\"false\"", File.ReadAllText(file));
		}

		[Fact]
		public void SaveThenOpenGivesTheSameTree()
		{
			ClassElement ride = AddRide();
			// Expanded and the reference path are saved with the model, so the round trip below
			// also covers them.
			ride.Expanded = true;
			model.ReferencePaths.Add(folder);
			string first = Path.Combine(folder, "first." + Model.DefaultExtension);
			string second = Path.Combine(folder, "second." + Model.DefaultExtension);
			model.Save(first);
			Assert.Equal(first, model.FileName);
			// Saving sets the model's file name and clears Modified.
			Assert.False(model.Modified);

			Model opened = Model.Open(first);
			Assert.True(((ClassElement)opened.FindElement(ride.Id)).Expanded);
			opened.Save(second);
			// Saving the reopened model gives the same text, so nothing in the first file was lost
			// by Open.
			Assert.Equal(File.ReadAllText(first), File.ReadAllText(second));
		}

		[Fact]
		public void RuntimeStoresAndReadsAnObjectOfAModelledClass()
		{
			ClassElement ride = AddRide();
			model.AddNewField(ride, "ticket");
			model.AddNewField(model.AddNewStructure(park, "Ticket"), "Price");
			string modelFile = Path.Combine(folder, "park." + Model.DefaultExtension);
			model.Save(modelFile);

			// The handler returns the loaded assembly when its full name is asked for, so name
			// lookups while storing and reading find it; it is removed in finally so other tests
			// do not see it.
			Assembly loaded = Assembly.LoadFrom(assemblyFile);
			ResolveEventHandler resolve = (sender, e) => e.Name == loaded.FullName ? loaded : null;
			AppDomain.CurrentDomain.AssemblyResolve += resolve;
			try
			{
				Type rideType = loaded.GetType("Park.Ride");
				object stored = Activator.CreateInstance(rideType);
				rideType.GetField("height").SetValue(stored, 42);
				rideType.GetProperty("Name").SetValue(stored, "Wheel", null);
				ObjectLibraryConnectionSettings settings = new ObjectLibraryConnectionSettings(Path.Combine(folder, "park.kvtlib"));
				// True creates the library; the second ObjectSpace below opens the existing one
				// with false.
				ObjectSpace space = new ObjectSpace(modelFile, settings, true);
				space.Add(stored);
				space.AcceptChanges();
				space.Close();

				space = new ObjectSpace(modelFile, settings, false);
				// Ride is known only at run time, so the generic GetObjects is closed over it by
				// reflection.
				MethodInfo getObjects = typeof(ObjectSpace).GetMethod("GetObjects").MakeGenericMethod(rideType);
				object read = ((IList)getObjects.Invoke(space, null)).Cast<object>().Single();
				Assert.Equal(42, rideType.GetField("height").GetValue(read));
				Assert.Equal("Wheel", rideType.GetProperty("Name").GetValue(read, null));
				space.Close();
			}
			finally
			{
				AppDomain.CurrentDomain.AssemblyResolve -= resolve;
			}
		}
	}
}

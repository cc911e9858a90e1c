/*
 * Tests the ObjectSpace runtime on the Shop.Model types of the test assembly, with a model written
 * from an XML template instead of the designer. Each test instance gets its own temporary folder
 * holding model.kvtmodel with a new Guid and a library path shop.kvtlib, and Dispose deletes the
 * folder. Open builds an ObjectSpace over that pair; a test first opens with create set, stores
 * objects, accepts the changes and closes, then opens again to check what was read back. Other
 * tests change the model file between sessions, make a save fail, or pair the library with another
 * model.
 */
using System;
using System.IO;
using System.Linq;
using FENLEVIA.Karvonite;
using FENLEVIA.Karvonite.PersistenceBoundaries;
using Shop.Model;
using Xunit;

namespace Karvonite.Tests.Runtime
{
	public class RuntimeTests : IDisposable
	{
		/// <summary>
		/// The template has two placeholders: {0} is the IsValid flag and {1} the model Guid. Vip
		/// has no class here, and the ids of number (11), total (13) and Money (20) are the ones a
		/// later test swaps.
		/// </summary>
		const string ModelTemplate = @"<?xml version=""1.0"" encoding=""utf-8""?>
<PersistenceModel IsValid=""{0}"" Version=""4.0"" Guid=""{1}"" Evolution=""1"">
  <Assemblies><Assembly Name=""Karvonite.Tests""><Namespaces><Namespace Name=""Shop.Model"">
    <Classes>
      <Class Id=""10"" Name=""Order"" Type=""Shop.Model.Order, Karvonite.Tests"" ChangeTrackingMode=""Default"">
        <Fields><Field Id=""11"" Name=""number""/><Field Id=""13"" Name=""total""/><Field Id=""14"" Name=""customer""/><Field Id=""15"" Name=""tags""/><Field Id=""16"" Name=""weight""/><Field Id=""17"" Name=""share""/></Fields>
        <Properties><Property Id=""12"" Name=""Lines""/></Properties>
      </Class>
      <Class Id=""30"" Name=""OrderLine"" Type=""Shop.Model.OrderLine, Karvonite.Tests"">
        <Fields><Field Id=""31"" Name=""Product""/><Field Id=""32"" Name=""Quantity""/></Fields><Properties/>
      </Class>
      <Class Id=""40"" Name=""Customer"" Type=""Shop.Model.Customer, Karvonite.Tests"">
        <Fields/><Properties><Property Id=""41"" Name=""Name""/></Properties>
      </Class>
      <Class Id=""60"" Name=""Catalog"" Type=""Shop.Model.Catalog, Karvonite.Tests"">
        <Fields><Field Id=""61"" Name=""customers""/></Fields><Properties/>
      </Class>
      <Class Id=""50"" Name=""Faulty"" Type=""Shop.Model.Faulty, Karvonite.Tests"">
        <Fields/><Properties><Property Id=""51"" Name=""Text""/></Properties>
      </Class>
    </Classes>
    <Structures>
      <Structure Id=""20"" Name=""Money"" Type=""Shop.Model.Money, Karvonite.Tests""><Fields><Field Id=""21"" Name=""Amount""/></Fields><Properties/></Structure>
    </Structures>
  </Namespace></Namespaces></Assembly></Assemblies>
</PersistenceModel>";

		readonly string folder = Path.Combine(Path.GetTempPath(), "karvonite-" + Guid.NewGuid().ToString("N"));
		readonly string modelFile;
		readonly string libraryFile;

		public RuntimeTests()
		{
			Directory.CreateDirectory(folder);
			// A new Guid for each test instance, which the library records when it is created.
			modelFile = WriteModel("model.kvtmodel", true, Guid.NewGuid());
			libraryFile = Path.Combine(folder, "shop.kvtlib");
		}

		public void Dispose()
		{
			Directory.Delete(folder, true);
		}

		/// <summary>
		/// Writes the template with the given validity and Guid; a model with another Guid is one
		/// the library was not made with.
		/// </summary>
		string WriteModel(string name, bool isValid, Guid guid)
		{
			string path = Path.Combine(folder, name);
			File.WriteAllText(path, string.Format(ModelTemplate, isValid ? "true" : "false", guid));
			return path;
		}

		ObjectSpace Open(bool create = false, ObjectLibraryAccessMode mode = ObjectLibraryAccessMode.ReadWrite)
		{
			return new ObjectSpace(modelFile, new ObjectLibraryConnectionSettings(libraryFile, mode), create);
		}

		static Order NewOrder(int number, Customer customer)
		{
			// Values that test exactness: 0.1 + 0.2 is not exactly 0.3 as a double and 1f / 3 is a
			// float; total is a Money structure held by value.
			Order order = new Order { number = number, customer = customer, total = new Money { Amount = 12.5m }, weight = 0.1 + 0.2, share = 1f / 3 };
			order.tags = new System.Collections.Generic.Dictionary<string, int> { { "rush", 1 } };
			// The null entry checks that a list keeps nulls in their places.
			order.Lines = new System.Collections.Generic.List<OrderLine> { new OrderLine { Product = "Tea", Quantity = 3 }, null };
			return order;
		}

		[Fact]
		public void StoresAnObjectGraphAndReadsItBackAfterChangesAndDeletes()
		{
			ObjectSpace space = Open(create: true);
			Customer customer = new Customer { Name = "Ann" };
			Order first = NewOrder(1, customer);
			Assert.Equal(ObjectState.Untracked, space.GetObjectState(first));
			space.Add(first);
			space.Add(NewOrder(2, customer));
			// The customer was never added, but it is reached from the added orders and so is New
			// as well.
			Assert.Equal(ObjectState.New, space.GetObjectState(customer));
			space.AcceptChanges();
			Assert.Equal(ObjectState.Unchanged, space.GetObjectState(first));
			ObjectLibraryInformation information = space.GetObjectLibraryInformation();
			// The library records the Guid of the model it was made with.
			Assert.Equal(space.PersistenceModel.Guid, information.PersistenceModelGuid);
			Assert.NotEqual(0, information.Length);
			space.Close();
			Assert.Equal(ObjectSpaceState.Closed, space.State);

			space = Open();
			Assert.Equal(information.ObjectLibraryGuid, space.GetObjectLibraryInformation().ObjectLibraryGuid);
			Assert.Equal(typeof(Order), space.PersistenceModel.Classes.Single(c => c.Name == "Order").PersistableType);
			Order[] orders = space.GetObjects<Order>().OrderBy(o => o.number).ToArray();
			Assert.Equal(new[] { 1, 2 }, orders.Select(o => o.number));
			Assert.Equal(12.5m, orders[0].total.Amount);
			Assert.Equal(0.1 + 0.2, orders[0].weight);
			Assert.Equal(1f / 3, orders[0].share);
			Assert.Equal(1, orders[0].tags["rush"]);
			Assert.Equal(2, orders[0].Lines.Count);
			Assert.Equal("Tea", orders[0].Lines[0].Product);
			Assert.Equal((ushort)3, orders[0].Lines[0].Quantity);
			Assert.Null(orders[0].Lines[1]);
			// Both orders share one customer, which is read back as a single object.
			Assert.Same(orders[0].customer, orders[1].customer);
			Assert.Equal("Ann", orders[0].customer.Name);
			Assert.Equal(2, space.GetObjects<OrderLine>().Count);

			// A field change, a change to a referenced object, a new list entry and a delete; the
			// states below are found without any call to mark them.
			orders[0].number = 10;
			orders[0].customer.Name = "Bob";
			orders[0].Lines.Add(new OrderLine { Product = "Jam", Quantity = 1 });
			space.Delete(orders[1]);
			Assert.Equal(ObjectState.Modified, space.GetObjectState(orders[0]));
			Assert.Equal(ObjectState.Modified, space.GetObjectState(orders[0].customer));
			Assert.Equal(ObjectState.Deleted, space.GetObjectState(orders[1]));
			space.AcceptChanges();
			space.Close();

			space = Open();
			Order order = Assert.Single(space.GetObjects<Order>());
			Assert.Equal(10, order.number);
			Assert.Equal("Bob", order.customer.Name);
			// The new line is at index 2, after Tea and the null entry.
			Assert.Equal("Jam", order.Lines[2].Product);
			space.Close();
		}

		[Fact]
		public void ClassesHeldInADictionaryAreStoredAndObjectsOutsideTheModelReadBackAsNull()
		{
			ObjectSpace space = Open(create: true);
			Catalog catalog = new Catalog();
			// Vip derives from Customer but has no class in the model, so the Vip entry and the
			// Vip customer of the order are read back as null or left out.
			catalog.customers = new System.Collections.Generic.Dictionary<string, Customer> { { "vip", new Vip() }, { "ann", new Customer { Name = "Ann" } } };
			space.Add(catalog);
			space.Add(NewOrder(1, new Vip()));
			space.AcceptChanges();
			space.Close();

			space = Open();
			Assert.Null(Assert.Single(space.GetObjects<Order>()).customer);
			catalog = Assert.Single(space.GetObjects<Catalog>());
			Assert.Equal("Ann", catalog.customers["ann"].Name);
			Assert.Single(catalog.customers);
			space.Close();
		}

		[Fact]
		public void LaterMembersLoadWhenAStoredStructureNoLongerFitsItsMember()
		{
			ObjectSpace space = Open(create: true);
			space.Add(NewOrder(1, new Customer { Name = "Ann" }));
			space.AcceptChanges();
			space.Close();

			string stored = File.ReadAllText(modelFile);
			// The structure member's id now names an int field; then the structure has another id.
			foreach (string changed in new[]
			{
				stored.Replace("Id=\"11\" Name=\"number\"", "Id=\"13\" Name=\"number\"").Replace("Id=\"13\" Name=\"total\"", "Id=\"11\" Name=\"total\""),
				stored.Replace("Structure Id=\"20\"", "Structure Id=\"22\"")
			})
			{
				File.WriteAllText(modelFile, changed);
				space = Open();
				// Lines comes after total and Money in the stored order, so finding both of its
				// entries shows that reading went past the structure that no longer fits.
				Assert.Equal(2, Assert.Single(space.GetObjects<Order>()).Lines.Count);
				space.Close();
			}
		}

		[Fact]
		public void AFailedSaveIsRolledBackWhenTheLibraryOpensAgain()
		{
			ObjectSpace space = Open(create: true);
			Order order = NewOrder(1, new Customer { Name = "Ann" });
			space.Add(order);
			space.AcceptChanges();
			order.number = 2;
			// Adding Faulty makes AcceptChanges throw, with the number change to 2 in the same
			// save.
			space.Add(new Faulty());
			Assert.ThrowsAny<Exception>(() => space.AcceptChanges());
			space.Close();

			space = Open();
			// Reopening rolls the failed save back: number is 1 again and no Faulty was stored.
			Assert.Equal(1, Assert.Single(space.GetObjects<Order>()).number);
			Assert.Empty(space.GetObjects<Faulty>());
			space.Close();
			// The rollback leaves no transaction file beside the library.
			Assert.False(File.Exists(libraryFile + ".transaction"));
		}

		[Fact]
		public void RefusesALibraryOfAnotherModelAReadOnlySaveAndAnInvalidModel()
		{
			// Creates the library with the default model so the opens below find an existing file.
			Open(create: true).Close();

			string otherModel = WriteModel("other.kvtmodel", true, Guid.NewGuid());
			// The other model has its own Guid, so the library refuses it.
			Assert.Throws<ObjectLibraryException>(() => new ObjectSpace(otherModel, new ObjectLibraryConnectionSettings(libraryFile), false));

			ObjectSpace readOnly = Open(mode: ObjectLibraryAccessMode.Read);
			// A library opened for reading only refuses to save.
			Assert.Throws<InvalidOperationException>(() => readOnly.AcceptChanges());
			readOnly.Close();

			string invalidModel = WriteModel("invalid.kvtmodel", false, Guid.NewGuid());
			// A model marked IsValid false is refused before the library is used.
			Assert.Throws<PersistenceModelException>(() => new ObjectSpace(invalidModel, new ObjectLibraryConnectionSettings(libraryFile), false));
		}
	}
}

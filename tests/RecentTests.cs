/*
 * Tests for the recent-families list and for the command that places a family from it, all run
 * against the shared host. Each test opens its own document and loads families through Load, whose
 * stamps turn load order into recency order, then builds a FamilyDataCollection over that
 * document. Effects are read back through the host: Idle runs pending work and returns a number
 * the tests compare with the placements seen, and Analyze.Sent records the analytics events.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using Autodesk.Revit.DB;
using Braletor.Goujianwu.Revit.Plugin.Commands;
using Braletor.Goujianwu.Revit.Plugin.Interfaces;
using Braletor.Goujianwu.Revit.Plugin.Mixins;
using Braletor.Goujianwu.Revit.Plugin.Recent;
using Braletor.Goujianwu.Tools.IoC;
using Xunit;

namespace Braletor.Goujianwu.Revit.Plugin.Tests
{
    /// <summary>
    /// xUnit runs every test class in the "Host" collection one at a time and gives them all the
    /// same HostFixture instance, so these tests share host state with StartTests.
    /// </summary>
    [Collection("Host")]
    public class RecentTests
    {
        private readonly HostFixture fixture;

        public RecentTests(HostFixture fixture)
        {
            this.fixture = fixture;
        }

        private Stubs.Host Host => fixture.Host;

        /// <summary>Loads stand-in families of those names, each stamped as used, in that order.</summary>
        private List<Family> Load(Document document, params string[] files) => files.Select(name =>
        {
            var file = Path.Combine(fixture.Folder, name);
            // A name containing "+" gets two lines, A and B, and any other name gets just A; the
            // placement test reads these back as type names, so "Two+" offers a type B to pick
            // while "Single" has only A.
            File.WriteAllLines(file, name.Contains("+") ? new[] { "A", "B" } : new[] { "A" });
            Family family = null;
            document.Transaction("Load", () => document.LoadFamily(file, null, out family));
            // Keeps consecutive stamps apart so the newest-first order asserted below follows the
            // load order.
            Thread.Sleep(5);
            // WriteTimeStamp returns the family itself, so the list holds families in load order.
            return family.WriteTimeStamp();
        }).ToList();

        [Fact]
        public void ListsStampedFamiliesNewestFirstUpToMaxCountAndValidateDropsGoneOnes()
        {
            var document = Host.UIApp.OpenAndActivateDocument("Recent.rvt").Document;
            // families[0] is Old, [1] is Mid, [2] is New.
            var families = Load(document, "Old.rfa", "Mid.rfa", "New.rfa");
            var placed = new List<object>();
            // A maximum count of 2 keeps only the two newest of the three families, New and then
            // Mid.
            var collection = new FamilyDataCollection(document, 2, new Size(60, 60), (sender, e) => placed.Add(sender));
            Assert.Equal(new[] { "New", "Mid" }, collection.Select(data => data.FamilyName));
            // The assertion comes after Idle, so a handler that only runs on idle is still
            // counted.
            collection[0].RaiseFamilyPlaced();
            Host.Idle();
            Assert.Same(collection[0], placed.Single());

            // A limit of 42 is above the three loaded families, so none are cut off before
            // Validate runs.
            collection = new FamilyDataCollection(document, 42, new Size(60, 60));
            document.Transaction("Change", () =>
            {
                // Deletes New and renames Mid. Validate then leaves only Old, so a renamed family
                // is dropped just like a deleted one.
                document.Delete(families[2].Id);
                families[1].Name = "Renamed";
            });
            collection.Validate();
            Assert.Equal("Old", collection.Single().FamilyName);
        }

        [Fact]
        public void PlaceRecentFamilyCommandPlacesTheFamilyAndReportsIt()
        {
            var document = Host.UIApp.OpenAndActivateDocument("RecentPlace.rvt").Document;
            Load(document, "Single.rfa", "Two+.rfa", "Gone.rfa", "Deleted.rfa");
            var items = new FamilyDataCollection(document, 42, new Size(60, 60));
            // The Sent count is taken now so that the final assertion only looks at events raised
            // in this test.
            var command = Container.Default.Create<PlaceRecentFamilyCommand>();
            var tasks = Container.Default.Resolve<IFamilyTaskService>();
            var sent = Host.Analyze.Sent.Count;
            // Subscribes to FamilyPlaced, executes only when CanExecute allows it, and returns the
            // placed symbol only when exactly one placement was reported. Otherwise it returns
            // null. It also checks that no recent-placement record is left pending afterwards.
            FamilySymbol Click(FamilyData data)
            {
                var placed = new List<object>();
                data.FamilyPlaced += (sender, e) => placed.Add(sender);
                if (command.CanExecute(data))
                    command.Execute(data);
                Host.Idle();
                var instance = new FilteredElementCollector(document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>()
                    .LastOrDefault();
                Assert.Equal(placed.Count, Host.Idle());
                Assert.Null(tasks.GetFamilyPlacedFromRecent());
                return placed.Count == 1 ? instance.Symbol : null;
            }

            Assert.Equal("Single A", HostFixture.Name(Click(items.First(data => data.FamilyName == "Single"))));
            // The view picks type B when asked, so the two-type family is placed as "Two+ B". It
            // is reset to null afterwards so later clicks make no pick.
            Host.View.PickedTypeName = "B";
            Assert.Equal("Two+ B", HostFixture.Name(Click(items.First(data => data.FamilyName == "Two+"))));
            Host.View.PickedTypeName = null;
            var gone = items.First(data => data.FamilyName == "Gone");
            // Renaming Gone and deleting Deleted both make their list entries unplaceable, as the
            // next assertion checks.
            document.Transaction("Rename", () => ((Family) document.GetElement(gone.FamilyId)).Name = "Other");
            var deleted = items.First(data => data.FamilyName == "Deleted");
            document.Transaction("Delete", () => document.Delete(deleted.FamilyId));
            Assert.False(command.CanExecute(gone) || command.CanExecute(deleted));
            Assert.Null(Click(gone));
            // This calls Execute directly, bypassing CanExecute. Idle then reports 0 and nothing
            // is placed, yet "ClickRecentFamily Deleted" is still expected among the sent events.
            // Gone sends nothing because Click never executed it.
            command.Execute(deleted);
            Assert.Equal(0, Host.Idle());
            Assert.Equal(new[] { "ClickRecentFamily Single", "ClickRecentFamily Two+", "ClickRecentFamily Deleted" },
                Host.Analyze.Sent.Skip(sent).Select(entity => $"{entity.Event} {entity.Path}"));
        }
    }
}

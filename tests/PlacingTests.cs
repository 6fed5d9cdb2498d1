/*
 * Drives the add-in's content placement end to end on the shared host. Each test opens a document
 * of its own, writes family files into the served content folder, applies content or queues
 * placements, calls Host.Idle, and then checks the instances in the document, the data stored on
 * families and types, and what the view and server services recorded. xUnit builds a new class
 * instance for each test, so the constructor resets the type pick and the cancel flag every time.
 * Covers picking, staged copies, reuse, renaming clashes, failures, the type cache and drag and
 * drop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Revit.Plugin.Entities;
using Braletor.Goujianwu.Revit.Plugin.EventHandlers;
using Braletor.Goujianwu.Revit.Plugin.Interfaces;
using Braletor.Goujianwu.Revit.Plugin.Mixins;
using Braletor.Goujianwu.Revit.Plugin.Schemas;
using Braletor.Goujianwu.Revit.Plugin.Services;
using Braletor.Goujianwu.Tools.IoC;
using Xunit;

namespace Braletor.Goujianwu.Revit.Plugin.Tests
{
    [Collection("Host")]
    public class PlacingTests
    {
        private readonly HostFixture fixture;

        public PlacingTests(HostFixture fixture)
        {
            this.fixture = fixture;
            Host.View.PickedTypeName = null;
            Host.UIApp.CancelPlacement = false;
        }

        private Stubs.Host Host => fixture.Host;

        private static IContentApplyService Service => Container.Default.Resolve<IContentApplyService>();

        /// <summary>A stand-in family file served as content of that id.</summary>
        private string Content(long id, string name, params string[] lines)
        {
            // The content service serves the first .rfa file in content/<id> and reads each
            // non-blank line as a type name, except lines that start with Category:.
            var folder = Directory.CreateDirectory(Path.Combine(fixture.Folder, "content", id.ToString())).FullName;
            File.WriteAllLines(Path.Combine(folder, name), lines);
            return Path.Combine(folder, name);
        }

        /// <summary>
        /// This is where the tests expect the add-in to copy applied content: the temp folder, then
        /// this process's id, then the content id.
        /// </summary>
        private static string Staged(long id, string name) =>
            Path.Combine(Path.GetTempPath(), System.Diagnostics.Process.GetCurrentProcess().Id.ToString(), id.ToString(), name);

        private Document Open(string name) => Host.UIApp.OpenAndActivateDocument(name + ".rvt").Document;

        /// <summary>
        /// Lists the type of every family instance in collector order; the tests take Last as the
        /// newest placement.
        /// </summary>
        private static List<FamilySymbol> Placed(Document document) => new FilteredElementCollector(document)
            .OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Select(instance => instance.Symbol).ToList();

        private static string Read(Element element, string field) => element.ReadData<GoujianwuFamilyEntity, string>(field);

        /// <summary>
        /// Space 1 and partition 2 are fixed, so only the content id chooses what is served. The
        /// document is checked after Host.Idle.
        /// </summary>
        private void Apply(long id)
        {
            Service.Apply(new EntityId(1), new EntityId(2), new EntityId(id));
            Host.Idle();
        }

        [Fact]
        public void ApplyPlacesThePickedTypeFromTheStagedCopyAndRecordsIt()
        {
            var document = Open("Apply");
            Content(21, "Door.rfa", "A", "B");
            Host.View.PickedTypeName = "B";
            var applied = new List<IDetailedContent>();
            Service.ContentApplied += (sender, e) => applied.Add(e.Content);
            Apply(21);

            var symbol = Placed(document).Single();
            // IsActive must hold because the placement prompt refuses a type that is not active.
            Assert.Equal(("Door", "B", true), (symbol.Family.Name, symbol.Name, symbol.IsActive));
            Assert.True(File.Exists(Staged(21, "Door.rfa")));
            // The family carries a last use time, the signed-in user's id (1 from the user
            // service) and content id 21; the placed type carries the content id as well.
            Assert.NotNull(Read(symbol.Family, GoujianwuFamilyEntity.LastUseTimeFieldName));
            Assert.Equal("1", Read(symbol.Family, GoujianwuFamilyEntity.UserIdFieldName));
            Assert.Equal("21", Read(symbol.Family, GoujianwuFamilyEntity.RfaIdFieldName));
            Assert.Equal("21", Read(symbol, GoujianwuFamilyEntity.RfaIdFieldName));
            Assert.Equal(21, applied.Single().Id.AsInt64());
            // Applying content also sends an AddContent feedback to the server and closes the main
            // view.
            Assert.Equal(FeedbackType.AddContent, Host.Server.Sent.Last().Type);
            Assert.Equal("CloseMainView()", Host.View.Calls.Last());

            Content(22, "Window.rfa", "X", "Y");
            Host.View.PickedTypeName = "Y";
            // This overload gets an object that holds only ids, with no name or types, yet Window
            // Y still comes from the file served for id 22.
            Service.Apply(new Stubs.Content { Id = new EntityId(22), SpaceId = new EntityId(1), PartitionId = new EntityId(2) });
            Host.Idle();
            Assert.Equal("Window Y", HostFixture.Name(Placed(document).Last()));
        }

        [Fact]
        public void ApplyReusesTheCachedTypeOfTheSameSource()
        {
            var document = Open("Reuse");
            Content(23, "Chair.rfa", "A", "B");
            Apply(23);
            // With the staged copy gone, the second apply can only reuse the type that is already
            // in the document.
            File.Delete(Staged(23, "Chair.rfa"));
            Apply(23);

            Assert.False(File.Exists(Staged(23, "Chair.rfa")));
            Assert.Equal(2, Placed(document).Count);
            // Both instances share one FamilySymbol object, so no second type was loaded.
            Assert.Same(Placed(document)[0], Placed(document)[1]);
        }

        [Fact]
        public void ApplyRenamesAFamilyWhoseNameAndTypeComeFromAnotherSource()
        {
            var document = Open("Clash");
            Content(24, "Desk.rfa", "A", "B");
            Apply(24);
            // Another source has the same file name and, with no pick set, the same first type A,
            // so the second family has to be renamed.
            Content(25, "Desk.rfa", "A", "B");
            Apply(25);
            Assert.Equal("Desk (1) A", HostFixture.Name(Placed(document).Last()));
            // The renamed family is also staged under its new name.
            Assert.True(File.Exists(Staged(25, "Desk (1).rfa")));

            // A system family: its one type has a blank name.
            var wall = Content(26, "Wall.rfa");
            // Loaded directly, so this family carries no applied content id and its only type is
            // renamed to blank.
            document.Transaction("Load", () =>
            {
                document.LoadFamily(wall, null, out var family);
                family.GetFamilySymbols().Single().Name = "";
            });
            // Another Wall.rfa without types, so the content service offers one blank type name;
            // after the clash both the family and that type come out as Wall (1).
            Content(27, "Wall.rfa");
            Apply(27);
            Assert.Equal("Wall (1) Wall (1)", HostFixture.Name(Placed(document).Last()));
        }

        [Fact]
        public void FailedDetailsPicksAndPlacementsPlaceNothing()
        {
            var document = Open("Failures");
            var calls = Host.View.Calls.Count;
            // No folder exists for id 99, so the detail request fails and the view is asked for
            // nothing, neither a picker nor a dialog.
            Apply(99);
            Assert.Equal(calls, Host.View.Calls.Count);

            Content(28, "Bed.rfa", "A");
            // A name that is not among the types makes the picker answer Cancelled, so nothing is
            // placed.
            Host.View.PickedTypeName = "none";
            Apply(28);
            Host.View.PickedTypeName = null;
            Assert.Empty(Placed(document));

            var applied = 0;
            Service.ContentApplied += (sender, e) => applied++;
            Host.UIApp.CancelPlacement = true;
            // The placement prompt now throws a cancel; nothing is placed, yet ContentApplied
            // still fires once and the log records the cancel.
            Apply(28);
            Assert.Empty(Placed(document));
            Assert.Equal(1, applied);
            Assert.Contains("The user cancelled the placing operation", fixture.Log());

            Host.UIApp.CancelPlacement = false;
            // Only A is offered as a type; with the Curtain Panels category the placement prompt
            // refuses the type, and the add-in reports that in a message dialog.
            Content(29, "Panel.rfa", "Category: Curtain Panels", "A");
            Apply(29);
            Assert.Empty(Placed(document));
            Assert.StartsWith("ShowMessageDialog(", Host.View.Calls.Last());
        }

        [Fact]
        public void FamilySymbolCacheFollowsTheDocuments()
        {
            // This cache is set up with Init before CacheA is opened.
            var cache = Container.Default.Create<FamilySymbolCache>();
            cache.Init();
            var document = Open("CacheA");
            var file = Content(30, "Lamp.rfa", "T1", "T2");
            Family family = null;
            document.Transaction("Load", () => document.LoadFamily(file, null, out family));
            var types = family.GetFamilySymbols().ToList();
            // Outside a transaction this write works; inside the transaction opened below,
            // WriteData returns false, so only T1 carries content id 30.
            types[0].WriteData<GoujianwuFamilyEntity, string>(GoujianwuFamilyEntity.RfaIdFieldName, "30");
            document.Transaction("Open", () => Assert.False(types[1].WriteData<GoujianwuFamilyEntity, string>(GoujianwuFamilyEntity.RfaIdFieldName, "30")));
            Assert.Equal(types[0].Id.IntegerValue, cache.GetFamilySymbolId(30, "T1"));
            // The rename and the delete each run in a transaction, and the cache follows both.
            document.Transaction("Rename", () => types[1].Name = "T3");
            Assert.True(cache.HasFamilySymbol("Lamp", "T3"));
            document.Transaction("Delete", () => document.Delete(types[1].Id));
            Assert.False(cache.HasFamilySymbol("Lamp", "T3"));

            Open("CacheB");
            // With another document active, the cache no longer answers for CacheA's types.
            Assert.Null(cache.GetFamilySymbolId(30, "T1"));
            // This second cache starts while CacheB is active and still finds T1 once CacheA is
            // active again, so it fills itself from the document and not only from changes it
            // watched.
            var scanning = Container.Default.Create<FamilySymbolCache>();
            scanning.Init();
            Open("CacheA");
            Assert.Equal(types[0].Id.IntegerValue, scanning.GetFamilySymbolId(30, "T1"));
            // Closing the active document empties both caches.
            Host.UIApp.CloseActiveDocument();
            Assert.False(scanning.HasFamilySymbol("Lamp", "T1"));
            Assert.Null(cache.GetFamilySymbolId(30, "T1"));

            // A background document's changes and closing leave the current cache as it is.
            void Load(Document into, string path) => into.Transaction("Load", () => into.LoadFamily(path, null, out _));
            var background = Open("CacheC");
            var current = Open("CacheB");
            // Bulb goes into the inactive CacheC, which the cache ignores; closing CacheC
            // afterwards keeps Fan, which was loaded into the active CacheB.
            Load(background, Content(34, "Bulb.rfa", "X"));
            Assert.False(cache.HasFamilySymbol("Bulb", "X"));
            Load(current, Content(35, "Fan.rfa", "F1"));
            Host.UIApp.Application.CloseDocument(background);
            Assert.True(cache.HasFamilySymbol("Fan", "F1"));

            // Unsaved documents, which have no path, keep apart.
            Load(Host.UIApp.OpenAndActivateDocument("").Document, file);
            // Both new documents have an empty path, and the second must not inherit the Lamp
            // types loaded into the first.
            Host.UIApp.OpenAndActivateDocument("");
            Assert.False(cache.HasFamilySymbol("Lamp", "T1"));
        }

        [Fact]
        public void PlaceFamilySymbolEventHandlerResolvesByTypeIdThenFamilyIdThenFile()
        {
            var document = Open("Resolve");
            var file = Content(31, "Sofa.rfa", "A", "B");
            var tasks = Container.Default.Resolve<IFamilyTaskService>();
            var events = Container.Default.Resolve<IExternalEventService>();
            // Queues the data, raises the placing handler through the external event service, runs
            // Host.Idle and returns the newest placed type, or null if nothing is placed.
            FamilySymbol Place(FamilyInstancePlacingData data)
            {
                tasks.AddFamilyToPlace(data);
                events.Raise<PlaceFamilySymbolEventHandler, Action<FamilyInstancePlacingData>>(null);
                Host.Idle();
                return Placed(document).LastOrDefault();
            }

            var b = Place(new FamilyInstancePlacingData { FamilyFilePath = file, FamilyTypeName = "B" });
            Assert.Equal("B", b.Name);
            var a = Place(new FamilyInstancePlacingData { FamilyFilePath = file, FamilyTypeName = "A" });
            // A type id wins over a family id and a type name.
            Assert.Same(b, Place(new FamilyInstancePlacingData { FamilySymbolId = b.Id, FamilyId = b.Family.Id, FamilyTypeName = "A" }));
            // Without a type id, the type is found by its name within the family.
            Assert.Same(b, Place(new FamilyInstancePlacingData { FamilyId = b.Family.Id, FamilyTypeName = "B" }));
            // The unknown name Z in that family falls back to the family's first type.
            Assert.Same(b.Family.GetFamilySymbols().First(), Place(new FamilyInstancePlacingData { FamilyId = a.Family.Id, FamilyTypeName = "Z" }));
            // A type name of one space also gives the first type, A.
            Assert.Equal("Bench A", HostFixture.Name(document.LoadFamilySymbol(Content(33, "Bench.rfa", "A", "B"), " ", null)));
        }

        [Fact]
        public void DroppingContentOnADocumentPlacesIt()
        {
            var document = Open("Drop");
            var file = Content(32, "Stool.rfa", "A", "B");
            // The host calls the drop handler at once with the active document and the data; the
            // instance is checked after Host.Idle.
            Host.UIApp.DoDragDrop(new FamilyInstancePlacingData { FamilyFilePath = file, FamilyTypeName = "B" },
                Container.Default.Create<PlaceFamilyDropHandler>());
            Host.Idle();
            Assert.Equal("Stool B", HostFixture.Name(Placed(document).Single()));
        }
    }
}

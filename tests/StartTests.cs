/*
 * Tests for what plugin startup registers and for the ribbon commands built from RibbonConfig
 * rows. Services and handlers are checked through Container.Default. Buttons are clicked through
 * the host, and their effects are read from the view's call list, Analyze.Sent, captured console
 * output, or record files written by scripts the fixture places at the paths a command starts.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.Windows;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Revit.Plugin.EventHandlers;
using Braletor.Goujianwu.Revit.Plugin.Interfaces;
using Braletor.Goujianwu.Revit.Plugin.Ribbon;
using Braletor.Goujianwu.Tools.IoC;
using Braletor.Goujianwu.Tools.OS;
using Xunit;

namespace Braletor.Goujianwu.Revit.Plugin.Tests
{
    [Collection("Host")]
    public class StartTests
    {
        private readonly HostFixture fixture;

        public StartTests(HostFixture fixture)
        {
            this.fixture = fixture;
        }

        private Stubs.Host Host => fixture.Host;

        [Fact]
        public void OnStartupRegistersServicesAndHandlersAndLogsTheFailingRibbonStep()
        {
            Assert.NotNull(Container.Default.Resolve<IFamilySymbolCache>());
            Assert.NotNull(Container.Default.Resolve<IContentApplyService>());
            Assert.NotNull(Container.Default.Resolve<Autodesk.Revit.UI.UIApplication>());
            var events = Container.Default.Resolve<IExternalEventService>();
            // False from Register shows the handler was already registered during startup, so a
            // second registration is refused.
            Assert.False(events.Register(Container.Default.Create<PlaceFamilySymbolEventHandler>()));
            Assert.False(events.Register(Container.Default.Create<SendRecentFamilyPlacedInfoEventHandler>()));
            // Startup carries on past a ribbon step that fails and writes this message to the log.
            Assert.Contains("Init ribbon failed", fixture.Log());
        }

        [Fact]
        public void MyLibraryOpensThePersonalSpaceAndPublicLibraryTheSocialSpace()
        {
            Host.Click("MyLibrary");
            // MyLibrary passes null as the second argument, while PublicLibrary passes a value
            // that prints blank.
            Assert.Equal("ShowSpace(PersonalSpace, null)", Host.View.Calls.Last());
            Host.Click("PublicLibrary");
            Assert.Equal("ShowSpace(SocialSpace, )", Host.View.Calls.Last());
        }

        [Fact]
        public void SearchOpensTheSocialSpaceWithTheTypedTextOrNullWithoutATextBox()
        {
            Host.Click("Search", "door");
            Assert.Equal("ShowSpace(SocialSpace, door)", Host.View.Calls.Last());
            // With a bare RibbonButton there is no text box to read, so the search text passed is
            // null.
            RibbonConfig.Read().First(row => row.Name == "Search").CreateCommand().Execute(new RibbonButton());
            Assert.Equal("ShowSpace(SocialSpace, null)", Host.View.Calls.Last());
        }

        [Fact]
        public void UpgradeStartsACopyOfTheUpdaterWithTheVersion()
        {
            var program = Path.GetDirectoryName(typeof(GoujianwuApp).Assembly.Location);
            var copy = Path.Combine(SystemFolders.RuntimeFolder, "Upgrade.exe");
            // The runtime-folder copy is deleted first, so the recorded command line proves a
            // fresh copy was made and started, rather than the updater in the program folder.
            File.Delete(copy);
            var record = fixture.Script(Path.Combine(program, "Upgrade.exe"));
            Host.Click("Upgrade");
            Assert.Equal($"{copy} -v {typeof(GoujianwuApp).Assembly.GetName().Version}", HostFixture.WaitFor(record));
        }

        [Fact]
        public void NavigateRowsOpenTheUrlOrTheSignOnUrlAndUnknownTypesMakeNoCommand()
        {
            // The URL is a script, which Process.Start runs as the system would open a URL.
            var url = Path.Combine(fixture.Folder, "open");
            var record = fixture.Script(url);
            // A second script at the sign-on variant of the URL writes to the same record file, so
            // either open lands in one place.
            fixture.Script(url + "?user=1", record);
            // Builds a CSV row whose Command cell is quoted JSON; doubled quotes are CSV escapes,
            // and the auth fragment sits just before the title.
            string Row(string type, string auth) => $"Button,Web,\"{{\"\"type\"\":\"\"{type}\"\",\"\"command\"\":{{\"\"url\"\":\"\"{url}\"\",{auth}\"\"title\"\":\"\"Web\"\"}}}}\"";
            var rows = RibbonConfig.Parse(new[] { "Type,Name,Command", Row("Navigate", "\"\"auth\"\":false,"), Row("Navigate", "\"\"auth\"\":true,"),
                Row("Other", ""), Row("Navigate", "") });

            string Open(RibbonConfig row)
            {
                // Deleting the record first means WaitFor only sees output from this run.
                File.Delete(record);
                row.CreateCommand().Execute(null);
                return HostFixture.WaitFor(record);
            }
            Assert.Equal(url, Open(rows[0]));
            Assert.Equal("Web", rows[0].Text);
            // When auth is true and single sign-on succeeds, the sign-on variant opens; when
            // sign-on fails, it falls back to the plain URL.
            Assert.Equal(url + "?user=1", Open(rows[1]));
            Host.Users.SingleSignOnSucceeds = false;
            Assert.Equal(url, Open(rows[1]));
            Host.Users.SingleSignOnSucceeds = true;
            Assert.Null(rows[2].CreateCommand());
            // A row with no auth key opens the plain URL, the same as auth false.
            Assert.Equal(url, Open(rows[3]));
        }

        [Fact]
        public void ButtonCommandsSendTheirUIEventBeforeRunningAndNoneWhenBlank()
        {
            // The host writes its analyze and view lines to the console, so output is captured
            // here and restored in finally even if an assertion throws.
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                Host.Click("PublicLibrary");
                var sent = Host.Analyze.Sent.Count;
                // Row A has an empty UIEvent and row B a whitespace Path; neither sends an event,
                // as the next line checks.
                foreach (var row in RibbonConfig.Parse(new[] { "Name,Command,UIEvent,Path", "A,MyLibraryCommand,,Ribbon/A", "B,MyLibraryCommand,ClickB, " }))
                    row.CreateCommand().Execute(null);
                Assert.Equal(sent, Host.Analyze.Sent.Count);
            }
            finally
            {
                Console.SetOut(console);
            }
            var text = output.ToString();
            // The analyze line must appear before the view line, so the UI event is sent before
            // the command runs; the captured text serves as the failure message.
            Assert.True(text.IndexOf("[analyze] ClickPublicLibrary at Ribbon/PublicLibrary") < text.IndexOf("[view] ShowSpace(SocialSpace"), text);
        }
    }
}

/*
 * Stand-in for Revit as the add-in's host, not Revit's code. It reads the .addin manifest, loads
 * the assembly, makes the add-in and calls OnStartup, fires ApplicationInitialized, opens a
 * stand-in document and then lets a person click ribbon items by name ("click Search door", a line
 * each), running the raised external events as Revit's idle loop does. The product's services are
 * handed in by the host, as the library's program does. Under Mono the WPF-bound ribbon cannot
 * load: the host then clicks the item's command as the ribbon would.
 * Start: mono Host.exe [content folder]
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using System.Xml.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI;
using Autodesk.Windows;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Revit.Plugin.Ribbon;
using Braletor.Goujianwu.Tools.IoC;

namespace Braletor.Goujianwu.Stubs
{
    public class Host
    {
        public ViewService View { get; } = new ViewService();
        public UserService Users { get; } = new UserService();
        public ApplicationService Server { get; } = new ApplicationService();
        public AnalyzeService Analyze { get; } = new AnalyzeService();
        public IExternalApplication AddIn { get; private set; }
        public UIApplication UIApp { get; private set; }

        public static Host Start(string contentFolder)
        {
            var host = new Host();
            Container.Default.Register<IViewService>(host.View);
            Container.Default.Register<IUserService>(host.Users);
            Container.Default.Register<IApplicationService>(host.Server);
            Container.Default.Register<IAnalyzeService>(host.Analyze);
            Container.Default.Register<IRfaService>(new RfaService(contentFolder));
            var folder = AppDomain.CurrentDomain.BaseDirectory;
            var manifest = XDocument.Load(Path.Combine(folder, "GoujianwuRevitPlugin.addin")).Root.Element("AddIn");
            var assembly = Assembly.LoadFrom(Path.Combine(folder, manifest.Element("Assembly").Value));
            host.AddIn = (IExternalApplication) assembly.CreateInstance(manifest.Element("FullClassName").Value);
            var application = new Application();
            var controlled = new ControlledApplication(application);
            Console.WriteLine($"[revit] OnStartup: {host.AddIn.OnStartup(new UIControlledApplication(controlled))}");
            controlled.RaiseApplicationInitialized();
            host.UIApp = new UIApplication(application);
            return host;
        }

        /// <summary>Clicks the ribbon item of that name, with the text typed into a text box.</summary>
        public void Click(string name, string text = null)
        {
            var item = ComponentManager.Ribbon.FindTab("Goujianwu")?.Panels.SelectMany(p => p.Source.Items)
                .OfType<RibbonCommandItem>().FirstOrDefault(i => i.Name == name);
            if (item == null)
            {
                Console.WriteLine("[revit] the ribbon is not built (WPF does not run here): clicking the item's command");
                var row = RibbonConfig.Read().First(r => r.Name == name);
                item = row.Type == "TextBox" ? new RibbonTextBox { Name = name } : (RibbonCommandItem) new Autodesk.Windows.RibbonButton { Name = name };
                item.CommandHandler = row.CreateCommand();
            }
            if (item is RibbonTextBox box)
                box.TextValue = text;
            var parameter = item.CommandParameter ?? item;
            if (item.CommandHandler?.CanExecute(parameter) == true)
                item.CommandHandler.Execute(parameter);
            else
                Console.WriteLine($"[revit] {name} is disabled");
            Idle();
        }

        /// <summary>Revit's idle loop: runs the external events raised since the last one.</summary>
        public int Idle() => UIApp.RaiseIdling();

        public static void Main(string[] args)
        {
            var host = Start(args.FirstOrDefault() ?? Path.Combine(Directory.GetCurrentDirectory(), "content"));
            host.UIApp.OpenAndActivateDocument("Project1.rvt");
            Console.WriteLine("Type: click <item> [search text] (MyLibrary, PublicLibrary, Search, Upgrade), or quit");
            for (var line = Console.ReadLine(); line != null && line.Trim() != "quit"; line = Console.ReadLine())
            {
                var words = line.Trim().Split(new[] { ' ' }, 3);
                if (words.Length >= 2 && words[0] == "click")
                    host.Click(words[1], words.Length > 2 ? words[2] : null);
            }
            Console.WriteLine($"[revit] OnShutdown: {host.AddIn.OnShutdown(null)}");
        }
    }
}

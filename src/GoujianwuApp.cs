/*
 * The add-in that Revit loads from GoujianwuRevitPlugin.addin. OnStartup registers the add-in's
 * services; once Revit has started, it registers the UI application and the external event
 * handlers, starts the family type cache and the recent families, and builds the ribbon. Each step
 * that fails is logged and the others still run.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Revit.Plugin.EventHandlers;
using Braletor.Goujianwu.Revit.Plugin.Interfaces;
using Braletor.Goujianwu.Revit.Plugin.Recent;
using Braletor.Goujianwu.Revit.Plugin.Ribbon;
using Braletor.Goujianwu.Revit.Plugin.Services;
using Braletor.Goujianwu.Tools.Function;
using Braletor.Goujianwu.Tools.IoC;
using Braletor.Goujianwu.Tools.Logger;

namespace Braletor.Goujianwu.Revit.Plugin
{
    public class GoujianwuApp : LogObject, IExternalApplication
    {
        private static Container Container => Container.Default;

        public Result OnStartup(UIControlledApplication application)
        {
            Function.Create("Register services").QuickInitialize(Logger).Run(() =>
            {
                Container.Register<IExternalEventService, ExternalEventService>();
                Container.Register<IFamilySymbolCache, FamilySymbolCache>();
                Container.Register<IFamilyTaskService, FamilyTaskService>();
                Container.Register<IContentApplyService, ContentApplyService>();
                Container.Register<IDispatcherService, DispatcherService>();
            });
            Function.Create("Register ribbon services").QuickInitialize(Logger).Run(() =>
            {
                Container.Register<IRibbonFactory, RibbonFactory>();
                Container.Register<IRibbonUIInitializer, RibbonUIInitializer>();
            });
            application.ControlledApplication.ApplicationInitialized += OnApplicationInitialized;
            return Result.Succeeded;
        }

        public Result OnShutdown(UIControlledApplication application) => Result.Succeeded;

        private void OnApplicationInitialized(object sender, ApplicationInitializedEventArgs e)
        {
            Function.Create("Register UIApplication").QuickInitialize(Logger)
                .Run(() => Container.Register(new UIApplication((Application) sender)));
            Function.Create("Register event handlers").QuickInitialize(Logger).Run(() =>
            {
                var events = Container.Resolve<IExternalEventService>();
                events.Register(Container.Create<PlaceFamilySymbolEventHandler>());
                events.Register(Container.Create<ShowMainWindowEventHandler>());
                events.Register(Container.Create<SendRecentFamilyPlacedInfoEventHandler>());
            });
            Function.Create("Init family symbol cache").QuickInitialize(Logger)
                .Run(() => Container.Resolve<IFamilySymbolCache>().Init());
            Function.Create("Init recent families").QuickInitialize(Logger)
                .Run(() => Container.Create<RecentFamilyViewModel>().Init());
            Function.Create("Init ribbon").QuickInitialize(Logger)
                .Run(() => Container.Resolve<IRibbonUIInitializer>().Init());
        }
    }
}

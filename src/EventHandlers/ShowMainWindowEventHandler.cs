/*
 * External event handler that asks the injected view service to show the personal space with an
 * empty string argument, logging any exception instead of letting it reach Revit.
 */
using Autodesk.Revit.UI;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Revit.Plugin.Interfaces;
using Braletor.Goujianwu.Tools.IoC;
using Braletor.Goujianwu.Tools.Logger;

namespace Braletor.Goujianwu.Revit.Plugin.EventHandlers
{
    internal class ShowMainWindowEventHandler : LogObject, IExternalEventHandler
    {
        [Inject] private IViewService ViewService { get; set; }

        public void Execute(UIApplication app)
        {
            try
            {
                this.ViewService.ShowSpace(SpaceType.PersonalSpace, "");
            }
            catch (System.Exception e)
            {
                Error(e.ToString());
            }
        }

        public string GetName()
        {
            return "Show Main Window";
        }
    }
}

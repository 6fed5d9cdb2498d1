/*
 * Base for services that use the Revit UI application through the injected App property.
 */
using Autodesk.Revit.UI;
using Braletor.Goujianwu.Core;
using Braletor.Goujianwu.Tools.IoC;

namespace Braletor.Goujianwu.Revit.Plugin.Services
{
    public abstract class RevitService : RuntimeObject
    {
        [Inject]
        protected UIApplication App { get; set; }
    }
}

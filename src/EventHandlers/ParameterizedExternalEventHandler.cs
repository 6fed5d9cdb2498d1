/*
 * Base for external event handlers whose input is set on EventParameter before the event is
 * raised; subclasses supply Execute and GetName.
 */
using Autodesk.Revit.UI;
using Braletor.Goujianwu.Tools.Logger;

namespace Braletor.Goujianwu.Revit.Plugin.EventHandlers
{
    public abstract class ParameterizedExternalEventHandler<T> : LogObject, IExternalEventHandler where T : class
    {
        public T EventParameter { get; set; }

        public abstract void Execute(UIApplication app);

        public abstract string GetName();
    }
}

/*
 * Contract for registering external event handler instances and raising them by handler type,
 * optionally with a reference-type parameter, each reporting success as a bool.
 */
using Autodesk.Revit.UI;

namespace Braletor.Goujianwu.Revit.Plugin.Interfaces
{
    interface IExternalEventService
    {
        bool Raise<T>()
            where T : IExternalEventHandler;

        bool Raise<THandler, TParameter>(TParameter parameter)
            where THandler : IExternalEventHandler
            where TParameter : class;

        bool Register<T>(T handler)
            where T : IExternalEventHandler;
    }
}

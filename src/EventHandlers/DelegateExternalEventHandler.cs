/*
 * Adapts a delegate and a fixed argument to Revit's external event handler interface, so the
 * delegate can be queued to run in the API context with the captured argument. Without an explicit
 * name, a new GUID string names the handler.
 */
using System;
using Autodesk.Revit.UI;

namespace Braletor.Goujianwu.Revit.Plugin.EventHandlers
{
    internal class DelegateExternalEventHandler<T> : IExternalEventHandler
    {
        internal DelegateExternalEventHandler(T parameter, Action<UIApplication, T> handler)
            : this(parameter, handler, Guid.NewGuid().ToString())
        {
        }

        internal DelegateExternalEventHandler(T parameter, Action<UIApplication, T> handler, string name)
        {
            Parameter = parameter;

            Handler = handler;

            Name = name;
        }

        private Action<UIApplication, T> Handler { get; }

        private string Name { get; }

        private T Parameter { get; }


        public void Execute(UIApplication app)
        {
            Handler?.Invoke(app, Parameter);
        }

        public string GetName()
        {
            return Name;
        }
    }
}

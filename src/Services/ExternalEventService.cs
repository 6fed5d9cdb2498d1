/*
 * Keeps one Revit ExternalEvent per handler type and raises it on request. Register pairs a
 * handler with a newly created event under the handler's static type. Raise looks that event up.
 * The parameterized Raise first stores a value on the registered handler, then raises the event.
 */
using Autodesk.Revit.UI;
using Braletor.Goujianwu.Revit.Plugin.EventHandlers;
using Braletor.Goujianwu.Revit.Plugin.Interfaces;
using System;
using System.Collections.Generic;

namespace Braletor.Goujianwu.Revit.Plugin.Services
{
    internal class ExternalEventService : IExternalEventService
    {
        private IDictionary<Type, ExternalEvent> Events { get; } = new Dictionary<Type, ExternalEvent>();

        private IDictionary<Type, IExternalEventHandler> Handlers { get; } = new Dictionary<Type, IExternalEventHandler>();

        /// <summary>
        /// The constructor is private, so instances cannot be created with new from outside this
        /// class.
        /// </summary>
        private ExternalEventService()
        {

        }

        /// <summary>
        /// Returns false when nothing is registered under T. Lookup uses the static type, so a
        /// handler registered as MyHandler is not found by Raise&lt;IExternalEventHandler&gt;().
        /// </summary>
        public bool Raise<T>()
            where T : IExternalEventHandler
        {
            var type = typeof(T);
            return Events.ContainsKey(type) && PrivateRaise(type);
        }

        public bool Raise<THandler, TParameter>(TParameter parameter)
            where THandler : IExternalEventHandler
            where TParameter : class
        {
            var type = typeof(THandler);
            if (!Handlers.ContainsKey(type) || !Events.ContainsKey(type))
                return false;
            // The handler must be a ParameterizedExternalEventHandler of exactly TParameter, or
            // nothing is raised. The stored value stays on the handler until the next
            // parameterized raise overwrites it.
            if (Handlers[type] is ParameterizedExternalEventHandler<TParameter> handler)
            {
                handler.EventParameter = parameter;
                return PrivateRaise(type);
            }
            else
                return false;

        }

        /// <summary>
        /// T only one instance for each type
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="handler"></param>
        /// <returns>succeed?</returns>
        public bool Register<T>(T handler)
            where T : IExternalEventHandler
        {
            var type = typeof(T);
            lock (Events)
            {
                // A second registration for the same type returns false and leaves the first
                // handler and event in place.
                if (Events.ContainsKey(type))
                    return false;
                Events.Add(type, ExternalEvent.Create(handler));
                Handlers.Add(type, handler);
                return true;
            }
        }
        private bool PrivateRaise(Type type)
        {
            var result = Events[type].Raise();
            switch (result)
            {
                // A pending request, meaning the event is already waiting to run, also counts as
                // success.
                case ExternalEventRequest.Accepted:
                case ExternalEventRequest.Pending:
                    return true;
                case ExternalEventRequest.Denied:
                case ExternalEventRequest.TimedOut:
                default:
                    return false;
            }
        }
    }
}

/*
 * Runs actions on the thread that owns the ribbon. The action runs inline when the caller is
 * already on that thread, and is otherwise sent to the ribbon's dispatcher.
 */
using System;
using System.Windows.Threading;
using Autodesk.Windows;
using Braletor.Goujianwu.Core.Interfaces;

namespace Braletor.Goujianwu.Revit.Plugin.Services
{
    class DispatcherService : IDispatcherService
    {
        public void DispatcherInvoke(Action action)
        {
            // Blocks until the dispatcher has run the action.
            if (ComponentManager.Ribbon.CheckAccess())
                action?.Invoke();
            else
                ComponentManager.Ribbon.Dispatcher.Invoke(action);
        }
        /// <summary>
        /// Off the ribbon thread this queues the action at Normal priority and returns at once. On
        /// the ribbon thread it runs synchronously.
        /// </summary>
        public void DispatcherInvokeAsync(Action action)
        {
            if (ComponentManager.Ribbon.CheckAccess())
                action?.Invoke();
            else
                ComponentManager.Ribbon.Dispatcher.InvokeAsync(action, DispatcherPriority.Normal);
        }
    }
}

/*
 * Base for ribbon button commands. Execute first sends a UI event through the injected analyze
 * service, then runs the subclass's RunCommand and passes any exception to Error instead of
 * letting it escape. CanExecute enables the button only while an active document is open.
 */
using System;
using System.Windows.Input;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Revit.Plugin.Interfaces;
using Braletor.Goujianwu.Tools.IoC;
using Autodesk.Revit.UI;
using Braletor.Goujianwu.Core;
using Braletor.Goujianwu.Revit.Plugin.Mixins;
using Braletor.Goujianwu.Tools.MVVM;
namespace Braletor.Goujianwu.Revit.Plugin.Commands
{
    public abstract class GoujianwuButtonCommand: RuntimeObject, ICommand, IRaiseCanExecuteChanged, IAnalyzeSource
    {
        protected abstract void RunCommand(object parameter);
        [Inject]
        protected UIApplication UIApp { get; set; }
        [Inject]
        protected IAnalyzeService AnalyzeService { get; set; }

        public string UIEvent { get; set; }
        public string Path { get; set; }

        public bool CanExecute(object parameter)
        {
            // False both when UIApp was never injected and when no document is active.
            return UIApp?.ActiveUIDocument != null;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            // Sent before RunCommand, so the click is reported even when the command then throws.
            this.SendUIEvent(AnalyzeService, null);
            try
            {
                RunCommand(parameter);
            }
            catch (Exception e)
            {
                Error(e);
            }

        }
        /// <summary>
        /// CanExecute is not re-queried on its own; callers raise this when the document state
        /// changes.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}

/*
 * Stand-in for Revit's UI API (RevitAPIUI.dll), not Autodesk's code: the add-in interfaces, the UI
 * application with its active document and ViewActivated event, family instance placement, drag
 * and drop, and external events that run on the host's next idle (RaiseIdling).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI
{
    public enum Result
    {
        Failed = -1,
        Succeeded = 0,
        Cancelled = 1
    }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }

    public interface IExternalEventHandler
    {
        void Execute(UIApplication app);
        string GetName();
    }

    public interface IDropHandler
    {
        void Execute(UIDocument document, object data);
    }

    public enum ExternalEventRequest
    {
        Accepted,
        Pending,
        Denied,
        TimedOut
    }

    public class ExternalEvent
    {
        private static readonly List<ExternalEvent> PendingEvents = new List<ExternalEvent>();
        private readonly IExternalEventHandler _handler;

        private ExternalEvent(IExternalEventHandler handler)
        {
            _handler = handler;
        }

        public bool IsPending
        {
            get { lock (PendingEvents) return PendingEvents.Contains(this); }
        }

        public static ExternalEvent Create(IExternalEventHandler handler) =>
            new ExternalEvent(handler ?? throw new ArgumentNullException(nameof(handler)));

        public ExternalEventRequest Raise()
        {
            lock (PendingEvents)
            {
                if (PendingEvents.Contains(this))
                    return ExternalEventRequest.Pending;
                PendingEvents.Add(this);
                return ExternalEventRequest.Accepted;
            }
        }

        /// <summary>Runs every raised event's handler once, as Revit does when it is idle.</summary>
        internal static int RunPending(UIApplication app)
        {
            ExternalEvent[] events;
            lock (PendingEvents)
            {
                events = PendingEvents.ToArray();
                PendingEvents.Clear();
            }
            foreach (var externalEvent in events)
                externalEvent._handler.Execute(app);
            return events.Length;
        }
    }

    public class UIControlledApplication
    {
        public UIControlledApplication(ControlledApplication controlledApplication)
        {
            ControlledApplication = controlledApplication;
        }

        public ControlledApplication ControlledApplication { get; }
    }

    public class UIApplication
    {
        private class UIState
        {
            internal UIDocument ActiveUIDocument;
            internal EventHandler<ViewActivatedEventArgs> ViewActivated;
            internal bool CancelPlacement;
        }

        private static readonly ConditionalWeakTable<Application, UIState> States =
            new ConditionalWeakTable<Application, UIState>();

        public UIApplication(Application application)
        {
            Application = application;
        }

        public Application Application { get; }
        public UIDocument ActiveUIDocument => State.ActiveUIDocument;

        /// <summary>Stand-in only: when set, the next placement prompts are cancelled by the user.</summary>
        public bool CancelPlacement
        {
            get => State.CancelPlacement;
            set => State.CancelPlacement = value;
        }

        private UIState State => States.GetOrCreateValue(Application);

        public event EventHandler<ViewActivatedEventArgs> ViewActivated
        {
            add => State.ViewActivated += value;
            remove => State.ViewActivated -= value;
        }

        /// <summary>An empty name makes a new, unsaved document.</summary>
        public UIDocument OpenAndActivateDocument(string fileName)
        {
            var document = Application.Documents.FirstOrDefault(d => d.PathName == fileName && fileName != "")
                           ?? Application.OpenDocumentFile(fileName);
            var previous = State.ActiveUIDocument?.Document.ActiveView;
            State.ActiveUIDocument = new UIDocument(document, this);
            State.ViewActivated?.Invoke(this, new ViewActivatedEventArgs(document.ActiveView, previous));
            return State.ActiveUIDocument;
        }

        /// <summary>Stand-in only: closes the active document, leaving none active.</summary>
        public void CloseActiveDocument()
        {
            var document = ActiveUIDocument?.Document;
            State.ActiveUIDocument = null;
            if (document != null)
                Application.CloseDocument(document);
        }

        /// <summary>The drag ends on the active document's view, which hands the data to the handler.</summary>
        public void DoDragDrop(object dragData, IDropHandler handler) => handler.Execute(ActiveUIDocument, dragData);

        /// <summary>Stand-in only: Revit's idle loop, running the external events raised since the last one.</summary>
        public int RaiseIdling() => ExternalEvent.RunPending(this);
    }

    public class UIDocument
    {
        private readonly UIApplication _application;

        internal UIDocument(Document document, UIApplication application)
        {
            Document = document;
            _application = application;
        }

        public Document Document { get; }

        /// <summary>
        /// Places one instance of the type in its own transaction, as a click in the view does. A
        /// curtain panel type has no placement command, and a cancelled prompt throws.
        /// </summary>
        public void PromptForFamilyInstancePlacement(FamilySymbol familySymbol)
        {
            if (Document.IsModifiable)
                throw new Exceptions.InvalidOperationException("A transaction is open in the document.");
            if (familySymbol.Category?.Name == "Curtain Panels")
                throw new Exceptions.InvalidOperationException("This family symbol has no command to create an instance.");
            if (!familySymbol.IsActive)
                throw new Exceptions.ArgumentException("The family symbol is not active.");
            if (_application.CancelPlacement)
                throw new Exceptions.OperationCanceledException("The user cancelled the placement.");
            using (var transaction = new Transaction(Document, "Place Instance"))
            {
                transaction.Start();
                FamilyInstance.Place(familySymbol);
                transaction.Commit();
            }
        }
    }

    /// <summary>Revit's wrapper of a ribbon button, which keeps the AdWindows item non-publicly.</summary>
    public class RibbonButton
    {
        private readonly Autodesk.Windows.RibbonItem _item;

        public RibbonButton(Autodesk.Windows.RibbonItem item)
        {
            _item = item;
        }

        private Autodesk.Windows.RibbonItem getRibbonItem() => _item;
    }
}

namespace Autodesk.Revit.UI.Events
{
    public class ViewActivatedEventArgs : EventArgs
    {
        internal ViewActivatedEventArgs(View current, View previous)
        {
            CurrentActiveView = current;
            PreviousActiveView = previous;
        }

        public View CurrentActiveView { get; }
        public View PreviousActiveView { get; }
        public Document Document => CurrentActiveView.Document;
    }
}

/*
 * Stand-in for Revit's application objects and events (RevitAPI.dll), not Autodesk's code: the
 * application with its open documents and document events, the controlled application raising
 * ApplicationInitialized, the Revit exceptions the add-in catches, and the IFC project GUID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.ApplicationServices
{
    public class DocumentSet : List<Document>
    {
        public bool IsEmpty => Count == 0;
    }

    public class Application
    {
        public DocumentSet Documents { get; } = new DocumentSet();

        public event EventHandler<DocumentChangedEventArgs> DocumentChanged;
        public event EventHandler<DocumentClosingEventArgs> DocumentClosing;
        public event EventHandler<DocumentClosedEventArgs> DocumentClosed;
        public event EventHandler<DocumentOpenedEventArgs> DocumentOpened;

        /// <summary>Stand-in only: opens a new document at the path and raises DocumentOpened.</summary>
        public Document OpenDocumentFile(string path)
        {
            // Any path is accepted and no file is read: the new document holds only its one view.
            // Revit instead opens the file at that path and throws when it cannot.
            var document = new Document(this, path);
            Documents.Add(document);
            DocumentOpened?.Invoke(this, new DocumentOpenedEventArgs(document));
            return document;
        }

        /// <summary>Stand-in only: closes the document, raising DocumentClosing then DocumentClosed.</summary>
        public void CloseDocument(Document document)
        {
            DocumentClosing?.Invoke(this, new DocumentClosingEventArgs(document));
            Documents.Remove(document);
            DocumentClosed?.Invoke(this, new DocumentClosedEventArgs(document.Id));
        }

        internal void OnDocumentChanged(DocumentChangedEventArgs args) => DocumentChanged?.Invoke(this, args);
    }

    public class ControlledApplication
    {
        public ControlledApplication(Application application)
        {
            Application = application;
        }

        internal Application Application { get; }

        public event EventHandler<ApplicationInitializedEventArgs> ApplicationInitialized;

        /// <summary>Stand-in only: Revit raises this once it has started, with the Application as sender.</summary>
        public void RaiseApplicationInitialized() =>
            ApplicationInitialized?.Invoke(Application, new ApplicationInitializedEventArgs());
    }
}

namespace Autodesk.Revit.DB.Events
{
    public class ApplicationInitializedEventArgs : EventArgs
    {
    }

    public class DocumentOpenedEventArgs : EventArgs
    {
        internal DocumentOpenedEventArgs(Document document)
        {
            Document = document;
        }

        public Document Document { get; }
    }

    public class DocumentClosingEventArgs : EventArgs
    {
        internal DocumentClosingEventArgs(Document document)
        {
            Document = document;
        }

        public Document Document { get; }
        public int DocumentId => Document.Id;
    }

    public class DocumentClosedEventArgs : EventArgs
    {
        internal DocumentClosedEventArgs(int documentId)
        {
            DocumentId = documentId;
        }

        public int DocumentId { get; }
    }

    public class DocumentChangedEventArgs : EventArgs
    {
        private readonly Document _document;
        private readonly ICollection<ElementId> _added, _modified, _deleted;

        internal DocumentChangedEventArgs(Document document, ICollection<ElementId> added,
            ICollection<ElementId> modified, ICollection<ElementId> deleted)
        {
            _document = document;
            _added = added;
            _modified = modified;
            _deleted = deleted;
        }

        public Document GetDocument() => _document;
        public ICollection<ElementId> GetAddedElementIds() => _added.ToList();
        public ICollection<ElementId> GetAddedElementIds(ElementFilter filter) => Filter(_added, filter);
        public ICollection<ElementId> GetModifiedElementIds() => _modified.ToList();
        public ICollection<ElementId> GetModifiedElementIds(ElementFilter filter) => Filter(_modified, filter);
        public ICollection<ElementId> GetDeletedElementIds() => _deleted.ToList();

        private ICollection<ElementId> Filter(IEnumerable<ElementId> ids, ElementFilter filter) =>
            ids.Where(id => _document.GetElement(id) is Element element && filter.PassesElement(element)).ToList();
    }
}

namespace Autodesk.Revit.DB.IFC
{
    public enum IFCProjectLevelGUIDType
    {
        Building,
        BuildingStorey,
        Project,
        Site
    }

    public static class ExporterIFCUtils
    {
        /// <summary>
        /// Here the value is the document's random Guid in 32 hex digits, then a hyphen and the
        /// enum's number, such as 2 for Project. So it differs for each Document object, whereas
        /// Revit gives a 22-character IFC GUID.
        /// </summary>
        public static string CreateProjectLevelGUID(Document document, IFCProjectLevelGUIDType guidType) =>
            $"{document.UniqueId:N}-{(int) guidType}";
    }
}

namespace Autodesk.Revit.Exceptions
{
    public class ApplicationException : System.ApplicationException
    {
        public ApplicationException(string message) : base(message)
        {
        }
    }

    public class OperationCanceledException : ApplicationException
    {
        public OperationCanceledException(string message) : base(message)
        {
        }
    }

    public class InvalidOperationException : ApplicationException
    {
        public InvalidOperationException(string message) : base(message)
        {
        }
    }

    public class ModificationOutsideTransactionException : InvalidOperationException
    {
        public ModificationOutsideTransactionException(string message) : base(message)
        {
        }
    }

    public class ArgumentException : ApplicationException
    {
        public ArgumentException(string message) : base(message)
        {
        }
    }
}

/*
 * Stand-in for Revit's database (RevitAPI.dll), not Autodesk's code: an in-memory document holding
 * elements, families and types loaded from stand-in family files, transactions that undo on
 * rollback, and the document events. A stand-in family file is a text file: the family name is the
 * file name, each non-blank line names a type (none gives one type named as the family), and a
 * first line "Category: X" sets the category.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.DB
{
    public class Document
    {
        private static int _nextDocumentId = 1;
        private readonly Dictionary<int, Element> _elements = new Dictionary<int, Element>();
        private int _nextElementId = 100;
        private List<Action> _undo;
        private HashSet<ElementId> _added, _modified, _deleted;

        public Document(Application application, string pathName)
        {
            Application = application;
            PathName = pathName ?? "";
            ActiveView = AddElement(new View { Name = "Level 1" });
        }

        public Application Application { get; }
        public string PathName { get; }
        public string Title => Path.GetFileNameWithoutExtension(PathName);
        public View ActiveView { get; set; }
        public bool IsModifiable => _undo != null;
        internal int Id { get; } = _nextDocumentId++;
        internal Guid UniqueId { get; } = Guid.NewGuid();
        internal IEnumerable<Element> Elements => _elements.Values.ToList();

        public Element GetElement(ElementId id) =>
            id != null && _elements.TryGetValue(id.IntegerValue, out var element) ? element : null;

        public bool LoadFamily(string filename, IFamilyLoadOptions familyLoadOptions, out Family family)
        {
            family = null;
            var name = Path.GetFileNameWithoutExtension(filename);
            var (category, types) = ReadFamilyFile(filename);
            if (FindFamily(name) is Family existing)
            {
                // Like Revit, an existing family is kept unless the options allow overwriting it.
                if (familyLoadOptions == null || !familyLoadOptions.OnFamilyFound(false, out _))
                    return false;
                types.Where(type => existing.Symbols.All(symbol => symbol.Name != type)).ToList()
                    .ForEach(type => AddSymbol(existing, type));
                family = existing;
                return true;
            }
            family = CreateFamily(name, category);
            var created = family;
            types.ForEach(type => AddSymbol(created, type));
            return true;
        }

        public bool LoadFamilySymbol(string filename, string symbolName, IFamilyLoadOptions familyLoadOptions,
            out FamilySymbol symbol)
        {
            symbol = null;
            var (category, types) = ReadFamilyFile(filename);
            // familyLoadOptions is ignored here, whereas Revit consults it when the family is
            // already in the document.
            if (!types.Contains(symbolName))
                return false;
            var name = Path.GetFileNameWithoutExtension(filename);
            var family = FindFamily(name) ?? CreateFamily(name, category);
            if (family.Symbols.Any(existing => existing.Name == symbolName))
                return false;
            symbol = AddSymbol(family, symbolName);
            return true;
        }

        /// <summary>Stand-in only: deletes an element, and a family's types with it.</summary>
        public void Delete(ElementId id)
        {
            // Unlike Revit's Delete, this returns no ids. Deleting a family here removes its types
            // but not the instances of those types, while Revit deletes the instances with it.
            EnsureModifiable();
            if (!(GetElement(id) is Element element))
                return;
            if (element is Family family)
                family.Symbols.ToList().ForEach(symbol => Delete(symbol.Id));
            _elements.Remove(id.IntegerValue);
            Track(_deleted, id);
            _undo.Add(() => _elements[id.IntegerValue] = element);
        }

        internal T AddElement<T>(T element) where T : Element
        {
            element.Document = this;
            element.Id = new ElementId(_nextElementId++);
            _elements[element.Id.IntegerValue] = element;
            if (_undo != null)
            {
                Track(_added, element.Id);
                _undo.Add(() => _elements.Remove(element.Id.IntegerValue));
            }
            return element;
        }

        internal void Change(Element element, Action apply, Action undo)
        {
            EnsureModifiable();
            apply();
            Track(_modified, element.Id);
            _undo.Add(undo);
        }

        internal void EnsureModifiable()
        {
            if (_undo == null)
                throw new Exceptions.ModificationOutsideTransactionException("Modification of the document is forbidden outside a transaction.");
        }

        internal void StartTransaction()
        {
            if (_undo != null)
                throw new Exceptions.InvalidOperationException("A transaction is already open in this document.");
            _undo = new List<Action>();
            _added = new HashSet<ElementId>();
            _modified = new HashSet<ElementId>();
            _deleted = new HashSet<ElementId>();
        }

        internal void EndTransaction(bool commit)
        {
            var undo = _undo;
            _undo = null;
            if (!commit)
            {
                undo.AsEnumerable().Reverse().ToList().ForEach(action => action());
                return;
            }
            _modified.ExceptWith(_added);
            if (_added.Count + _modified.Count + _deleted.Count > 0)
                Application.OnDocumentChanged(new DocumentChangedEventArgs(this, _added, _modified, _deleted));
        }

        private static void Track(HashSet<ElementId> set, ElementId id) => set?.Add(id);

        private Family FindFamily(string name) => Elements.OfType<Family>().FirstOrDefault(f => f.Name == name);

        private Family CreateFamily(string name, string category)
        {
            EnsureModifiable();
            var family = AddElement(new Family { Name = name });
            family.Category = category == null ? null : new Category(category);
            return family;
        }

        private FamilySymbol AddSymbol(Family family, string name) =>
            AddElement(new FamilySymbol(family) { Name = name, Category = family.Category });

        private static (string category, List<string> types) ReadFamilyFile(string filename)
        {
            var lines = File.ReadAllLines(filename).Where(line => !string.IsNullOrWhiteSpace(line)).Select(line => line.Trim()).ToList();
            string category = null;
            if (lines.FirstOrDefault()?.StartsWith("Category:") == true)
            {
                category = lines[0].Substring("Category:".Length).Trim();
                lines.RemoveAt(0);
            }
            if (lines.Count == 0)
                lines.Add(Path.GetFileNameWithoutExtension(filename));
            return (category, lines);
        }
    }

    public interface IFamilyLoadOptions
    {
        bool OnFamilyFound(bool familyInUse, out bool overwriteParameterValues);

        bool OnSharedFamilyFound(Family sharedFamily, bool familyInUse, out FamilySource source,
            out bool overwriteParameterValues);
    }

    public enum FamilySource
    {
        Project,
        Family
    }

    public enum TransactionStatus
    {
        Uninitialized,
        Started,
        RolledBack,
        Committed
    }

    public class Transaction : IDisposable
    {
        private readonly Document _document;

        public Transaction(Document document, string name)
        {
            _document = document;
            Name = name;
        }

        public string Name { get; }
        private TransactionStatus Status { get; set; }

        public TransactionStatus GetStatus() => Status;

        public TransactionStatus Start()
        {
            _document.StartTransaction();
            return Status = TransactionStatus.Started;
        }

        public TransactionStatus Commit() => End(true, TransactionStatus.Committed);

        public TransactionStatus RollBack() => End(false, TransactionStatus.RolledBack);

        public void Dispose()
        {
            if (Status == TransactionStatus.Started)
                RollBack();
        }

        private TransactionStatus End(bool commit, TransactionStatus status)
        {
            if (Status != TransactionStatus.Started)
                throw new Exceptions.InvalidOperationException("The transaction has not been started.");
            _document.EndTransaction(commit);
            return Status = status;
        }
    }
}

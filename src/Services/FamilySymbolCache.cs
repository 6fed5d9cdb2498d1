/*
 * Keeps a cache of family types for each open document, keyed by its DocumentId(), that maps
 * each type's element id to its family name, type name and an rfa id read from stored entity data.
 * Init hooks Revit events. Activating a view points the current list at the active document's
 * cache, creating and scanning it as needed. Each change of that document applies added, modified
 * and deleted types to that list. Closing notes the key for the document id, and closed drops that
 * key's cache. Both lookups search only the current list, so they reflect whichever document was
 * activated last.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Braletor.Goujianwu.Revit.Plugin.Entities;
using Braletor.Goujianwu.Revit.Plugin.Interfaces;
using Braletor.Goujianwu.Revit.Plugin.Mixins;
using Braletor.Goujianwu.Revit.Plugin.Schemas;

namespace Braletor.Goujianwu.Revit.Plugin.Services
{
    public class FamilySymbolCache : RevitService, IFamilySymbolCache
    {
        /// <summary>
        /// One cache per document; TryAdd in ChangeDocument keeps an existing entry, so
        /// switching back to a document reuses its cache.
        /// </summary>
        private ConcurrentDictionary<string, ConcurrentDictionary<int?, FamilySymbolData>> Caches { get; } =
            new ConcurrentDictionary<string, ConcurrentDictionary<int?, FamilySymbolData>>();

        /// <summary>
        /// Reference to the Caches entry of the last activated document; every lookup, add, update
        /// and remove goes through it.
        /// </summary>
        private ConcurrentDictionary<int?, FamilySymbolData> DocumentFamilyList { get; set; } =
            new ConcurrentDictionary<int?, FamilySymbolData>();

        /// <summary>
        /// Bridges the closing and closed events: the closed handler has only the document id, and
        /// this maps it to the key captured while closing.
        /// </summary>
        private ConcurrentDictionary<int, string> DocumentsClosing { get; } = new ConcurrentDictionary<int, string>();

        /// <summary>
        /// Returns the first non-null key whose record matches both the rfa id and the type name,
        /// or null when nothing matches.
        /// </summary>
        public int? GetFamilySymbolId(long? rfaId, string familyTypeName) =>
            DocumentFamilyList.Keys.FirstOrDefault(key => key.HasValue && DocumentFamilyList[key].RfaId.Equals(rfaId) &&
                                                          DocumentFamilyList[key].FamilySymbolName
                                                              .Equals(familyTypeName));

        /// <summary>
        /// Matches on family name and type name only, ignoring the rfa id, so it reports a name
        /// clash even with a family from another source.
        /// </summary>
        public bool HasFamilySymbol(string familyName, string familySymbolName) =>
            DocumentFamilyList.Keys.Any(key =>
            {
                if (!key.HasValue)
                    return false;
                var data = DocumentFamilyList[key];
                return data.FamilyName.Equals(familyName) && data.FamilySymbolName.Equals(familySymbolName);
            });

        /// <summary>
        /// Each call adds another subscription, so calling it twice would make every handler run
        /// twice per event.
        /// </summary>
        public void Init()
        {
            App.Application.DocumentClosing += Application_DocumentClosing;
            App.Application.DocumentClosed += Application_DocumentClosed;
            App.Application.DocumentChanged += Application_DocumentChanged;
            App.ViewActivated += UIApp_ViewActivated;
        }

        private void AddClosingDocument(int documentId, string documentKey) => DocumentsClosing.TryAdd(documentId, documentKey);

        /// <summary>
        /// TryAdd leaves an existing record untouched, so a duplicate id keeps its first data; if
        /// ReadData yields a null string, Convert.ToInt64 stores 0.
        /// </summary>
        private void AddRecord(int id, string familyName, string familySymbolName, long rfaId) =>
            DocumentFamilyList.TryAdd(id, new FamilySymbolData {FamilyName = familyName
                , FamilySymbolName = familySymbolName, RfaId = rfaId});

        private void AddRecords(IEnumerable<FamilySymbol> symbols) => symbols.ToList()
            .ForEach(symbol => AddRecord(symbol.Id.IntegerValue, symbol.Family.Name,
                symbol.Name, Convert.ToInt64(symbol.ReadData<GoujianwuFamilyEntity, string>(
                    GoujianwuFamilyEntity.RfaIdFieldName))));

        /// <summary>
        /// Keeps the cache in step with edits: added ids are inserted, modified ids are refreshed
        /// and deleted ids are removed, all on the current list.
        /// </summary>
        private void Application_DocumentChanged(object sender, DocumentChangedEventArgs e)
        {
            try
            {
                var document = e.GetDocument();
                // Another document's cache is dropped instead, and its next activation scans it
                // afresh.
                var documentKey = document.DocumentId();
                if (!Caches.TryGetValue(documentKey, out var cache) || cache != DocumentFamilyList)
                {
                    RemoveCache(documentKey);
                    return;
                }
                var filter = new ElementClassFilter(typeof(FamilySymbol));
                var added = e.GetAddedElementIds(filter);
                // Deleted ids carry no class filter, so ids of any element are removed; ids that
                // are not cached types simply miss.
                var deleted = e.GetDeletedElementIds();
                var modified = e.GetModifiedElementIds(filter);
                AddRecords(added.Select(id => document.GetElement(id)).Cast<FamilySymbol>());
                UpdateRecords(modified.Select(id => document.GetElement(id)).Cast<FamilySymbol>());
                RemoveRecords(deleted);
            }
            catch (Exception e1)
            {
                Error(e1);
            }
        }

        private void Application_DocumentClosed(object sender, DocumentClosedEventArgs e)
        {
            try
            {
                RemoveDocumentCache(e.DocumentId);
            }
            catch (Exception e1)
            {
                Error(e1);
            }
        }

        private void Application_DocumentClosing(object sender, DocumentClosingEventArgs e)
        {
            try
            {
                // Captures the key now, while the document is still available, for use when the
                // closed event arrives.
                AddClosingDocument(e.DocumentId, e.Document.DocumentId());
            }
            catch (Exception e1)
            {
                Error(e1);
            }
        }

        /// <summary>
        /// Scans every family type in the document; because AddRecord skips known ids, a rescan of
        /// an already cached document only adds new ids.
        /// </summary>
        private void ChangeDocument(Document document)
        {
            if (ChangeDocument(document.DocumentId()))
                new FilteredElementCollector(document).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>()
                    .ToList().ForEach(symbol => AddRecord(symbol.Id.IntegerValue, symbol.Family.Name,
                        symbol.Name, Convert.ToInt64(symbol.ReadData<GoujianwuFamilyEntity, string>(
                            GoujianwuFamilyEntity.RfaIdFieldName))));
        }

        /// <summary>
        /// Returns false only when switching throws, in which case the current list stays
        /// unchanged.
        /// </summary>
        private bool ChangeDocument(string documentKey)
        {
            try
            {
                Caches.TryAdd(documentKey, new ConcurrentDictionary<int?, FamilySymbolData>());
                DocumentFamilyList = Caches[documentKey];
                return true;
            }
            catch (Exception e)
            {
                Error(e);
                return false;
            }
        }

        private void RemoveCache(string id) => Caches.TryRemove(id, out _);

        /// <summary>
        /// Ignores ids not seen by the closing handler. Otherwise it empties the closed document's
        /// cache, which is the current list when that document was activated last, drops it and
        /// forgets the id.
        /// </summary>
        private void RemoveDocumentCache(int documentId)
        {
            if (!DocumentsClosing.ContainsKey(documentId))
                return;
            if (Caches.TryGetValue(DocumentsClosing[documentId], out var cache))
                cache.Clear();
            RemoveCache(DocumentsClosing[documentId]);
            DocumentsClosing.TryRemove(documentId, out var _);
        }

        private void RemoveRecord(int id) => DocumentFamilyList.TryRemove(id, out _);

        private void RemoveRecords(IEnumerable<ElementId> ids) => ids.Select(id => id.IntegerValue).ToList()
            .ForEach(RemoveRecord);

        private void UIApp_ViewActivated(object sender, Autodesk.Revit.UI.Events.ViewActivatedEventArgs e)
        {
            try
            {
                // Runs on every view activation, including switches between views of one document,
                // so each switch repeats the full scan.
                ChangeDocument(App.ActiveUIDocument.Document);
            }
            catch (Exception e1)
            {
                Error(e1);
            }
        }

        /// <summary>
        /// Replaces only records that already exist; an id not yet cached is ignored rather than
        /// added.
        /// </summary>
        private void UpdateRecord(int id, string familyName, string familySymbolName, long? rfaId)
        {
            if (!DocumentFamilyList.ContainsKey(id))
                return;
            DocumentFamilyList[id] = new FamilySymbolData { RfaId = rfaId, FamilyName = familyName
                , FamilySymbolName = familySymbolName};
        }

        private void UpdateRecords(IEnumerable<FamilySymbol> symbols) => symbols.ToList()
            .ForEach(symbol => UpdateRecord(symbol.Id.IntegerValue, symbol.Family.Name,
                symbol.Name, Convert.ToInt64(symbol.ReadData<GoujianwuFamilyEntity, string>(
                    GoujianwuFamilyEntity.RfaIdFieldName))));
    }
}

/*
 * Keeps, for each open document, a bounded list of recently loaded or placed families and shows
 * the current document's list in a ribbon gallery. Init subscribes to Revit's document and view
 * events. Opening a document or activating a view sets CurrentDocument and builds or validates
 * that document's collection. DocumentChanged moves new or placed families to the front, and
 * closing events drop collections and the panel. The gallery and its panel are made lazily on
 * first access and rebuilt after being discarded. The gallery binds to Items, so each refresh ends
 * by raising a change notification for Items.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI.Events;
using Autodesk.Windows;
using Braletor.Goujianwu.Revit.Plugin.Interfaces;
using Braletor.Goujianwu.Revit.Plugin.Mixins;
using Braletor.Goujianwu.Tools.Function;
using Braletor.Goujianwu.Tools.IoC;
using Braletor.Goujianwu.Tools.MVVM;
using Braletor.Goujianwu.Tools.Mixins;
using Autodesk.Revit.UI;

namespace Braletor.Goujianwu.Revit.Plugin.Recent
{
    internal class RecentFamilyViewModel : ObservableObject
    {
        #region  Private Property 

        /// <summary>
        /// Used both as the thumbnail size for new entries and as the gallery's item width and
        /// height.
        /// </summary>
        internal System.Drawing.Size ItemSize { get; } = new System.Drawing.Size(60, 60);
        internal int MaxItemCountPerLine { get; } = 14;
        /// <summary>
        /// Together with MaxItemCountPerLine this caps each document's list at 3 × 14 = 42 entries.
        /// </summary>
        internal int MaxLineCount { get; } = 3;

        /// <summary>
        /// Keyed by the string from the document's DocumentId() extension, so each open document
        /// keeps its own list.
        /// </summary>
        private ConcurrentDictionary<string, FamilyDataCollection> Families { get; } =
            new ConcurrentDictionary<string, FamilyDataCollection>();

        private ElementFilter FamilyFilter { get; } = new ElementClassFilter(typeof(Family));
        private ElementFilter FamilySymbolFilter { get; } = new ElementClassFilter(typeof(FamilySymbol));
        private ElementFilter FamilyInstanceFilter { get; } = new ElementClassFilter(typeof(FamilyInstance));

        #endregion

        #region  Inject Property 
        [Inject]
        private IRibbonFactory RibbonFactory { get; set; }
        [Inject]
        private UIApplication UIApp { get; set; }
        #endregion

        #region  Public Property 
        /// <summary>
        /// Reading or writing this goes through Gallery, which creates the panel and gallery if
        /// they do not yet exist.
        /// </summary>
        public FamilyData Current
        {
            get => Gallery.Current as FamilyData;
            set => Gallery.Current = value;
        }

        /// <summary>
        /// Null when no document has been activated, or when the current document has no
        /// collection, such as after it was closed. Handlers check for this before touching the
        /// list.
        /// </summary>
        public FamilyDataCollection Items
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(CurrentDocument))
                {
                    if (!Families.ContainsKey(CurrentDocument))
                        return null;
                    return Families[CurrentDocument];
                }
                else
                    return null;
            }
        }
        #endregion

        #region  Internal Property 
        internal int ItemHeight => ItemSize.Height;
        internal int ItemWidth => ItemSize.Width;
        internal int MaxItemCount => MaxLineCount * MaxItemCountPerLine;
        #endregion

        #region  Private Property 
        private string CurrentDocument { get; set; }

        /// <summary>
        /// Setting _gallery to null makes the next access create a new panel and gallery.
        /// </summary>
        private RibbonGallery Gallery => _gallery ?? (_gallery = CreateGallery());

        private ResourceDictionary RecentResources
        {
            get
            {
                if (_resource == null)
                {
                    var uriSource = new Uri("/GoujianwuRevitPlugin;component/Recent/RecentResources.xaml", UriKind.Relative);
                    _resource = (ResourceDictionary)System.Windows.Application.LoadComponent(uriSource);
                }
                return _resource;
            }
        }
        #endregion
        #region  Private Field 
        private RibbonGallery _gallery;
        private ResourceDictionary _resource;
        #endregion
        #region  Private Method 
        /// <summary>
        /// Items belongs to the document last activated, so the handler returns early when that
        /// document has no collection, and applies only that document's changes.
        /// </summary>
        private void Application_DocumentChanged(object sender, DocumentChangedEventArgs e)
        {
            var document = e.GetDocument();
            if (Items == null)
                return;

            Function.Create("DocumentChanged event handler")
            .NotNull(document)
            .QuickInitialize(Logger)
            .Run(() =>
            {
                // Another document's list is dropped instead, and rebuilt when one of its views is
                // next activated.
                var documentId = document.DocumentId();
                if (documentId != CurrentDocument)
                {
                    Families.TryRemove(documentId, out var _);
                    return;
                }

                // Collects the families behind added Family elements and behind added family
                // types.
                var addedFamilyIds = e.GetAddedElementIds(FamilyFilter)
                .Merge(e.GetAddedElementIds(FamilySymbolFilter)?.Select(id => document.GetElement(id) as FamilySymbol)
                .Select(symbol => symbol?.Family?.Id));

                // Placed instances also contribute their family, so placing an existing family
                // brings it to the front. Null ids are dropped, and duplicates are removed so each
                // family is inserted once.
                var familyIdsFromNew = addedFamilyIds
                .Merge(e.GetAddedElementIds(FamilyInstanceFilter)?.Select(id => document.GetElement(id) as FamilyInstance)
                .Select(instance => instance?.Symbol?.Family?.Id))
                ?.Where(id => null != id)
                .Distinct()
                .ToList();

                var hasDeleted = false;
                // Besides deleted elements, listed families that appear again are removed here so
                // the insert below moves them to the front. For example, with [A, B, C], placing C
                // gives [C, A, B].
                e.GetDeletedElementIds()
                .Union(Items.Select(model => model.FamilyId)
                .Intersect(familyIdsFromNew ?? new List<ElementId>()))
                .ToList()
                .ForEach(id =>
                {
                    var data = Items.FirstOrDefault(model => model.FamilyId.Equals(id));
                    if (data == null)
                        return;
                    Info($"Family recently used has been deleted from the project:{data.FamilyName}");
                    hasDeleted = true;
                    Items.Remove(data);
                });

                Info($"{familyIdsFromNew?.Count} Families Loaded into the Document");
                var size = new System.Drawing.Size(ItemWidth, ItemHeight);
                familyIdsFromNew?.ForEach(id =>
                {
                    // Ids that do not resolve to a Family are skipped.
                    if (!(document.GetElement(id) is Family family))
                        return;
                    var data = FamilyData.Create(family, size);
                    // Families without a thumbnail are never listed.
                    if (data.Thumbnail == null)
                        return;
                    // When the entry reports a placement, it becomes the gallery's current item.
                    data.FamilyPlaced += (o, args) => Current = (FamilyData)o;
                    // New entries go to the front, so the list runs from newest to oldest.
                    Items.Insert(0, data);
                });

                // The oldest entries are trimmed from the end until the 42-entry cap holds.
                while (Items.Count > MaxItemCount)
                {
                    Items.RemoveAt(Items.Count - 1);
                }
                // The UI is refreshed only when something was added or removed. A trim alone does
                // not trigger a refresh.
                if (familyIdsFromNew?.Any() == true || hasDeleted)
                {
                    if (Items.Count > 0)
                        Current = Items[0];
                    RefreshGalleryWidth();
                    RaiseItemsChanged();
                    Info("Changes have been sent to UI");
                }
            });
        }

        private void Application_DocumentClosed(object sender, DocumentClosedEventArgs e)
        {
            Function.Create("DocumentClosed event handler").QuickInitialize(Logger)
                .Run(() =>
                {
                    if (!(sender is Autodesk.Revit.ApplicationServices.Application app))
                        return;
                    // Only the last document closing tears down the panel. The sentinel key
                    // matches no collection, so Items becomes null.
                    if (app.Documents.IsEmpty)
                    {
                        CurrentDocument = "NoDocuments";
                        RibbonFactory.FindTab(Constants.TabName).Panels
                            .Remove(RibbonFactory.FindPanel(Constants.TabName, Constants.RecentFamilyPanelName));
                        _gallery = null;
                        RaiseItemsChanged();
                    }
                });
        }

        /// <summary>
        /// The collection is dropped before the document is gone, while its id can still be read.
        /// </summary>
        private void Application_DocumentClosing(object sender, DocumentClosingEventArgs e)
        {
            Function.Create("DocumentClosing event handler").QuickInitialize(Logger)
                .Run(() =>
                {
                    var documentId = e.Document.DocumentId();
                    Families.TryRemove(documentId, out var _);
                });

        }

        private void Application_DocumentOpened(object sender, DocumentOpenedEventArgs e)
        {
            //refresh when document is opened
            RefreshRecentFamilies(e.Document);
        }

        /// <summary>
        /// Builds the panel and inserts it into the plugin tab using the public panel's name, then
        /// adds the gallery to it.
        /// </summary>
        private RibbonGallery CreateGallery()
        {
            return Function.Create("CreateGallery").QuickInitialize(Logger)
                .Run(() =>
                {
                    var panel = RibbonFactory.CreatePanel(Constants.RecentFamilyPanelName);
                    RibbonFactory.InsertPanel(panel, Constants.TabName, Constants.PublicPanelName);
                    return RibbonFactory.CreateItem<RibbonGallery>(Constants.TabName,
                        Constants.RecentFamilyPanelName, Constants.RecentFamilyGalleryName,
                        gallery =>
                        {
                            gallery.ItemWidth = ItemWidth;
                            gallery.ItemHeight = ItemHeight;
                            gallery.ResizeStyle = RibbonItemResizeStyles.HideText;
                            // The gallery shows a single row in window mode, and each item is
                            // sized from ItemSize.
                            gallery.DisplayMode = GalleryDisplayMode.Window;
                            gallery.ResizableBoxWidth = 0;
                            gallery.IsVirtualizing = true;
                            gallery.RowsInWindowMode = 1;
                            gallery.ShowImage = true;
                            gallery.ItemTemplate = ((DataTemplate)RecentResources["FamilyGalleryItemTemplate"]);
                            // Binds to this view model's Items, turned into buttons by the
                            // converter, so OnPropertyChanged(nameof(Items)) is what pushes list
                            // changes into the gallery.
                            gallery.ItemsBinding = new Binding
                            { Source = this, Path = new PropertyPath("Items"), Mode = BindingMode.OneWay,
                                Converter = Container.Default.Create<ItemsSourceConverter>() };
                        });
                });
        }

        private void RaiseItemsChanged()
        {
            Function.Create("RaiseItemsChanged").QuickInitialize(Logger)
            .Run(() =>
            {
                // With entries, the gallery's own image shows the newest family. With none, the
                // panel is removed and the gallery reset so an empty gallery is not shown.
                if (Items?.Count > 0)
                {
                    Gallery.LargeImage = Items.FirstOrDefault()?.Thumbnail;
                }
                else
                {
                    var tab = RibbonFactory.FindTab(Constants.TabName);
                    var panel = RibbonFactory.FindPanel(Constants.TabName, Constants.RecentFamilyPanelName);
                    tab.Panels.Remove(panel);
                    _gallery = null; //reset gallery
                }
                OnPropertyChanged(nameof(Items));
            });
        }

        /// <summary>
        /// The gallery is widened to fit up to 14 items plus 16 of padding. For example, 5 items
        /// give 5 × 60 + 16 = 316, and 20 items give 14 × 60 + 16 = 856. The dropdown is given the
        /// same width.
        /// </summary>
        private void RefreshGalleryWidth()
        {
            Function.Create("RefreshGalleryWidth").QuickInitialize(Logger)
                .Run(() =>
                {
                    if (Items.Count > MaxItemCountPerLine)
                    {
                        Gallery.Width = MaxItemCountPerLine * ItemWidth + 16;
                    }
                    else
                    {
                        Gallery.Width = Items.Count * ItemWidth + 16;
                        ComponentManager.Ribbon.UpdateLayout();
                    }
                    Gallery.DropDownWidth = Gallery.Width;
                });
        }

        private void RefreshRecentFamilies(Document document)
        {
            Function.Create("RefreshRecentFamilies").QuickInitialize(Logger)
            .Run(() =>
            {
                // Documents with no active view are ignored, and CurrentDocument stays as it was.
                if (document.ActiveView == null)
                    return;
                CurrentDocument = document.DocumentId();

                Info("Document Changed To:" + document.PathName);
                // The new collection argument is built on every call, even when an existing entry
                // is kept. An existing entry is validated instead of being rebuilt.
                Families.AddOrUpdate(CurrentDocument, new FamilyDataCollection(document, MaxItemCount, ItemSize, (o, args) => Current = (FamilyData)o),
                    (key, collection) =>
                    {
                        collection.Validate();
                        return collection;
                    });

                RefreshGalleryWidth();

                RaiseItemsChanged();
            });
        }

        /// <summary>
        /// Switching views, including into another open document, makes that view's document
        /// current.
        /// </summary>
        private void UIApp_ViewActivated(object sender, ViewActivatedEventArgs e)
        {
            RefreshRecentFamilies(e.CurrentActiveView.Document);
        }
        #endregion

        #region  Internal Method 
        /// <summary>
        /// Must run once before any of this takes effect, because it wires every handler above to
        /// Revit's events.
        /// </summary>
        internal void Init()
        {
            UIApp.Application.DocumentChanged += Application_DocumentChanged;
            UIApp.Application.DocumentClosing += Application_DocumentClosing;
            UIApp.Application.DocumentClosed += Application_DocumentClosed;
            UIApp.Application.DocumentOpened += Application_DocumentOpened;
            UIApp.ViewActivated += UIApp_ViewActivated;
        }

        #endregion
    }
}

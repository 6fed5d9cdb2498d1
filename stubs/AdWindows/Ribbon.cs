/*
 * Stand-in for Autodesk's AdWindows.dll ribbon model, not Autodesk's code: the ribbon with tabs,
 * panels and items found by id, command items, text box and gallery. Members whose real type is a
 * WPF type (images, templates, bindings, brushes) are object here, so the classes load under Mono.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;

namespace Autodesk.Windows
{
    public static class ComponentManager
    {
        public static RibbonControl Ribbon { get; } = new RibbonControl();
    }

    public class RibbonControl
    {
        private readonly Thread _thread = Thread.CurrentThread;

        public ObservableCollection<RibbonTab> Tabs { get; } = new ObservableCollection<RibbonTab>();

        /// <summary>
        /// Dispatcher.FromThread gives null when no dispatcher has been started on the thread that
        /// made this object, so this can be null here. The real RibbonControl is a WPF element, and
        /// its Dispatcher is always that of the thread that created it.
        /// </summary>
        public Dispatcher Dispatcher => Dispatcher.FromThread(_thread);

        public bool CheckAccess() => Thread.CurrentThread == _thread;

        public RibbonTab FindTab(string id) => Tabs.FirstOrDefault(tab => tab.Id == id);

        /// <summary>
        /// useActiveTabOnly and searchPanelsInTab are ignored here: every tab is searched, and so
        /// are the top-level items of each panel's source. The AdWindows call can limit the search
        /// to the active tab.
        /// </summary>
        public RibbonItem FindItem(string id, bool useActiveTabOnly, out RibbonPanel parentPanel,
            out RibbonTab parentTab, bool searchPanelsInTab)
        {
            foreach (var tab in Tabs)
            foreach (var panel in tab.Panels)
            {
                var item = panel.Source.Items.FirstOrDefault(i => i.Id == id);
                if (item == null)
                    continue;
                parentPanel = panel;
                parentTab = tab;
                return item;
            }
            parentPanel = null;
            parentTab = null;
            return null;
        }

        /// <summary>
        /// This is empty here. The real RibbonControl is a WPF element, and its UpdateLayout runs a
        /// layout pass.
        /// </summary>
        public void UpdateLayout()
        {
        }
    }

    public class TabTheme
    {
        public object TabHeaderBackground { get; set; }
    }

    public class RibbonTab
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public TabTheme Theme { get; set; }
        public ObservableCollection<RibbonPanel> Panels { get; } = new ObservableCollection<RibbonPanel>();
    }

    public class RibbonPanel
    {
        public RibbonPanelSource Source { get; set; }
    }

    public class RibbonPanelSource
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public ObservableCollection<RibbonItem> Items { get; } = new ObservableCollection<RibbonItem>();
    }

    public enum RibbonItemSize
    {
        Standard,
        Large
    }

    public enum RibbonItemResizeStyles
    {
        None = 0,
        HideText = 1,
        Collapse = 2
    }

    public enum GalleryDisplayMode
    {
        Window,
        ComboBox,
        StandardButton,
        LargeButton
    }

    public class RibbonItem
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Text { get; set; }
        public object ToolTip { get; set; }
        public object Image { get; set; }
        public object LargeImage { get; set; }
        public bool ShowImage { get; set; }
        public bool ShowText { get; set; } = true;
        public bool IsEnabled { get; set; } = true;
        public double Width { get; set; }
        public RibbonItemSize Size { get; set; }
        public RibbonItemResizeStyles ResizeStyle { get; set; }
    }

    public class RibbonCommandItem : RibbonItem
    {
        public ICommand CommandHandler { get; set; }
        public object CommandParameter { get; set; }
    }

    public class RibbonButton : RibbonCommandItem
    {
    }

    public class RibbonTextBox : RibbonCommandItem
    {
        public string TextValue { get; set; }
        public string Prompt { get; set; }
        public bool InvokesCommand { get; set; }
        public bool SelectTextOnFocus { get; set; }
    }

    public class RibbonGallery : RibbonCommandItem
    {
        public double ItemWidth { get; set; }
        public double ItemHeight { get; set; }
        public double ResizableBoxWidth { get; set; }
        public double DropDownWidth { get; set; }
        public int RowsInWindowMode { get; set; }
        public bool IsVirtualizing { get; set; }
        public GalleryDisplayMode DisplayMode { get; set; }
        public object ItemTemplate { get; set; }
        public object ItemsBinding { get; set; }
        public object Current { get; set; }
    }
}

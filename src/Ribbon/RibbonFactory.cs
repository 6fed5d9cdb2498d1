/*
 * Builds the ribbon on ComponentManager.Ribbon: tabs, panels and items are found by name and made
 * when asked to; items added to a panel get their ids through RibbonItemMixin.
 */
using System;
using System.Linq;
using System.Windows.Media;
using Autodesk.Windows;
using Braletor.Goujianwu.Revit.Plugin.Interfaces;
using Braletor.Goujianwu.Revit.Plugin.Mixins;

namespace Braletor.Goujianwu.Revit.Plugin.Ribbon
{
    internal class RibbonFactory : IRibbonFactory
    {
        private RibbonControl Ribbon => ComponentManager.Ribbon;

        public void AddPanel(string tabName, RibbonPanel panel) => FindTab(tabName, true).Panels.Add(panel);

        public T CreateItem<T>(string itemName, Action<T> callback = default(Action<T>)) where T : RibbonItem
        {
            var item = Activator.CreateInstance<T>();
            item.Id = itemName;
            item.Name = itemName;
            item.Text = itemName;
            callback?.Invoke(item);
            return item;
        }

        public T CreateItem<T>(string tabName, string panelName, string itemName, Action<T> callback = default(Action<T>)) where T : RibbonItem
        {
            var item = CreateItem(itemName, callback);
            FindPanel(tabName, panelName, true).Source.Items.Add(item);
            item.SetCommandId(itemName);
            return item;
        }

        public RibbonPanel CreatePanel(string panelName) => new RibbonPanel
        {
            Source = new RibbonPanelSource { Id = panelName, Name = panelName, Title = panelName }
        };

        public RibbonPanel CreatePanel(string tabName, string panelName)
        {
            var panel = CreatePanel(panelName);
            AddPanel(tabName, panel);
            return panel;
        }

        public T FindItem<T>(string tabName, string panelName, string itemName, Action<T> callback = default(Action<T>), bool createIfAbsent = false) where T : RibbonItem
        {
            var item = FindPanel(tabName, panelName, createIfAbsent)?.Source.Items.OfType<T>().FirstOrDefault(i => i.Name == itemName);
            return item ?? (createIfAbsent ? CreateItem(tabName, panelName, itemName, callback) : null);
        }

        public RibbonPanel FindPanel(string tabName, string panelName, bool createIfAbsent = false)
        {
            var panel = FindTab(tabName, createIfAbsent)?.Panels.FirstOrDefault(p => p.Source?.Name == panelName);
            return panel ?? (createIfAbsent ? CreatePanel(tabName, panelName) : null);
        }

        public RibbonTab FindTab(string tabName, bool createIfAbsent = false)
        {
            var tab = Ribbon.Tabs.FirstOrDefault(t => t.Name == tabName);
            if (tab == null && createIfAbsent)
                Ribbon.Tabs.Add(tab = new RibbonTab { Id = tabName, Name = tabName, Title = tabName });
            return tab;
        }

        /// <summary>Puts the panel after the named one, or last when the tab has no such panel.</summary>
        public void InsertPanel(RibbonPanel panel, string tabName, string frontPanelName)
        {
            var tab = FindTab(tabName, true);
            var front = tab.Panels.FirstOrDefault(p => p.Source?.Name == frontPanelName);
            tab.Panels.Insert(front == null ? tab.Panels.Count : tab.Panels.IndexOf(front) + 1, panel);
        }

        public void SetTabColor(string tabName, Color color)
        {
            var tab = FindTab(tabName, true);
            tab.Theme = tab.Theme ?? new TabTheme();
            tab.Theme.TabHeaderBackground = new SolidColorBrush(color);
        }
    }
}

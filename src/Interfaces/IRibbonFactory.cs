/*
 * Contract for building the ribbon, where tabs, panels and items are addressed by name. The Find
 * methods can create whatever is missing when createIfAbsent is set. CreateItem takes an optional
 * callback that configures the new item. Panels can be added to a tab or placed relative to a
 * named panel, and a tab can be recolored.
 */
using System;
using System.Windows.Media;
using Autodesk.Windows;

namespace Braletor.Goujianwu.Revit.Plugin.Interfaces
{
    interface IRibbonFactory
    {
        void AddPanel(string tabName, RibbonPanel panel);

        T CreateItem<T>(string itemName, Action<T> callback = default(Action<T>)) where T : RibbonItem;

        T CreateItem<T>(string tabName, string panelName, string itemName, Action<T> callback = default(Action<T>)) where T : RibbonItem;

        RibbonPanel CreatePanel(string panelName);

        RibbonPanel CreatePanel(string tabName, string panelName);

        T FindItem<T>(string tabName, string panelName, string itemName, Action<T> callback = default(Action<T>), bool createIfAbsent = false) where T : RibbonItem;

        RibbonPanel FindPanel(string tabName, string panelName, bool createIfAbsent = false);

        RibbonTab FindTab(string tabName, bool createIfAbsent = false);

        void InsertPanel(RibbonPanel panel, string tabName, string frontPanelName);

        void SetTabColor(string tabName, Color color);
    }
}

/*
 * Extension helpers that set ids on AdWindows ribbon items. SetCommandId first sets the raw id so
 * the ribbon can find the item. It then gives a new GUID to the parent panel and tab if either has
 * no id. Last, it replaces the item id with one generated from the panel id and the given id.
 */
using System;
using Autodesk.Windows;
using Braletor.Goujianwu.Revit.Plugin.Utilities;

namespace Braletor.Goujianwu.Revit.Plugin.Mixins
{
    public static class RibbonItemMixin
    {
        public static void GenerateId(this Autodesk.Windows.RibbonItem item, string parentId, string name)
        {
            item.Id = ControlUtility.GenerateId(parentId, name);
        }

        public static string GetCommandId(this Autodesk.Windows.RibbonItem item)
        {
            return item.Id;
        }

        public static void SetCommandId(this Autodesk.Windows.RibbonItem item, string id)
        {
            item.Id = id;

            // The search uses the id assigned just above, so that assignment has to come first.
            ComponentManager.Ribbon.FindItem(item.Id, false, out RibbonPanel parentPanel, out RibbonTab grandFatherTab, true);

            // An item that is not inside a panel and tab keeps the raw id unchanged.
            if (grandFatherTab == null || parentPanel == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(grandFatherTab.Id))
            {
                grandFatherTab.Id = Guid.NewGuid().ToString();
            }

            if (string.IsNullOrEmpty(parentPanel.Source.Id))
            {
                parentPanel.Source.Id = Guid.NewGuid().ToString();
            }

            GenerateId(item, parentPanel.Source.Id, id);
        }
    }
}

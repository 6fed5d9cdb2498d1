/*
 * Assigns a keyboard shortcut to a ribbon button through the UIFramework shortcut service. The
 * Revit API button is unwrapped through reflection to its AdWindows command item. The item gets a
 * command id if it has none, and its tab and panel are located. Then a shortcut entry keyed by
 * that id, with a tab>panel path, is applied. Exceptions inside the command-item overload, and the
 * failed checks, return false.
 */
using System;
using System.Collections.Generic;
using Autodesk.Windows;
using UIFramework;
using UIFrameworkServices;

namespace Braletor.Goujianwu.Revit.Plugin.Mixins
{
    public static class HotKeyMixin
    {
        public static bool SetShortCut(this Autodesk.Revit.UI.RibbonButton btn, string key)
        {
            // Reflection gives null if the non-public getRibbonItem method is absent or returns
            // another type, and the overload then reports false.
            return SetShortCut(
                btn
                    ?.GetType()
                    .GetMethod("getRibbonItem",
                        System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    ?.Invoke(btn, null) as RibbonCommandItem, key);
        }

        public static bool SetShortCut(this RibbonCommandItem commandItem, string key)
        {
            try
            {
                if (commandItem == null || string.IsNullOrEmpty(key))
                {
                    return false;
                }
                

                var id = ControlHelper.GetCommandId(commandItem);

                if (string.IsNullOrEmpty(id))
                {
                    id = Guid.NewGuid().ToString();
                    ControlHelper.SetCommandId(commandItem, id);
                }

                ComponentManager.Ribbon.FindItem(commandItem.Id,
                    false,
                    out RibbonPanel parentPanel,
                    out RibbonTab grandFatherTab,
                    true
                );

                if (grandFatherTab == null || parentPanel == null)
                {
                    return false;
                }

                // For example, tab id "T" and panel id "P" give the path "T>P".
                var ribbonPath = grandFatherTab.Id + ">" + parentPanel.Source.Id;

                var item = new ShortcutItem(commandItem.Text, id, key, ribbonPath) {ShortcutType = StType.RibbonTabItem};

                // Only this one entry, keyed by the command id, is passed to the service.
                KeyboardShortcutService.applyShortcutChanges(new Dictionary<string, ShortcutItem> {{id, item}});

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}

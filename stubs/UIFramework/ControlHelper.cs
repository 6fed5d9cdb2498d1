/*
 * Stand-in for Revit's UIFramework.dll, not Autodesk's code: the command id kept for each ribbon
 * item, which keyboard shortcuts are keyed by.
 */
using System.Runtime.CompilerServices;
using Autodesk.Windows;

namespace UIFramework
{
    public static class ControlHelper
    {
        private static readonly ConditionalWeakTable<RibbonItem, string> CommandIds =
            new ConditionalWeakTable<RibbonItem, string>();

        public static string GetCommandId(RibbonItem item) => CommandIds.TryGetValue(item, out var id) ? id : null;

        public static void SetCommandId(RibbonItem item, string id)
        {
            CommandIds.Remove(item);
            CommandIds.Add(item, id);
        }
    }
}

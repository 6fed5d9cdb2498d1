/*
 * Stand-in for Revit's UIFrameworkServices.dll, not Autodesk's code: keyboard shortcut entries and
 * the service that keeps the applied ones by command id.
 */
using System.Collections.Generic;

namespace UIFrameworkServices
{
    public enum StType
    {
        RibbonTabItem,
        ApplicationMenuItem,
        ContextMenuItem
    }

    public class ShortcutItem
    {
        public ShortcutItem(string commandName, string commandId, string shortcuts, string paths)
        {
            CommandName = commandName;
            CommandId = commandId;
            Shortcuts = shortcuts;
            Paths = paths;
        }

        public string CommandName { get; }
        public string CommandId { get; }
        public string Shortcuts { get; }
        public string Paths { get; }
        public StType ShortcutType { get; set; }
    }

    public static class KeyboardShortcutService
    {
        private static readonly Dictionary<string, ShortcutItem> Shortcuts = new Dictionary<string, ShortcutItem>();

        public static void applyShortcutChanges(Dictionary<string, ShortcutItem> changes)
        {
            foreach (var change in changes)
                Shortcuts[change.Key] = change.Value;
        }

        public static ShortcutItem getShortcut(string commandId) =>
            Shortcuts.TryGetValue(commandId, out var item) ? item : null;
    }
}

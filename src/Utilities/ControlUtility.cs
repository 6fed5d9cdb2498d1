/*
 * Ids of the add-in's ribbon controls.
 */
namespace Braletor.Goujianwu.Revit.Plugin.Utilities
{
    public static class ControlUtility
    {
        /// <summary>A child's id under its parent's, such as "Panel%Item".</summary>
        public static string GenerateId(string parentId, string name) => $"{parentId}%{name}";
    }
}

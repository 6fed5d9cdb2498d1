/*
 * Names of the add-in's ribbon tab, panels and gallery.
 */
namespace Braletor.Goujianwu.Revit.Plugin
{
    internal static class Constants
    {
        internal const string TabName = "Goujianwu";
        internal const string PublicPanelName = "Goujianwu Library";
        internal const string RecentFamilyPanelName = "Recent Families";
        internal const string RecentFamilyGalleryName = "Recent Family Gallery";
    }
}

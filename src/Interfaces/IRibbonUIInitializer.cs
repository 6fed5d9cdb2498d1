/*
 * Contract for the single Init step that sets up the ribbon UI.
 */
namespace Braletor.Goujianwu.Revit.Plugin.Interfaces
{
    interface IRibbonUIInitializer
    {
        void Init();
    }
}

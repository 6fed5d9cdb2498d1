/*
 * Contract for a source described by a UI event name and a path.
 */
namespace Braletor.Goujianwu.Revit.Plugin.Interfaces
{
    interface IAnalyzeSource
    {
        string UIEvent { get; set; }

        string Path { get; set; }
    }
    
}

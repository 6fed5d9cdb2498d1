/*
 * Contract for a cache that is prepared by Init, resolves family type ids by file id and type
 * name, and checks names.
 */
namespace Braletor.Goujianwu.Revit.Plugin.Interfaces
{
    interface IFamilySymbolCache
    {
        void Init();
        int? GetFamilySymbolId(long? rfaId, string familyTypeName);
        bool HasFamilySymbol(string familyName, string familySymbolName);
    }
}

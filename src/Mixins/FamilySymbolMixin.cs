/*
 * Makes sure a family type is active before it is used. An active type is returned as is;
 * otherwise it is activated inside its own transaction and the same object is returned.
 */
using Autodesk.Revit.DB;

namespace Braletor.Goujianwu.Revit.Plugin.Mixins
{
    internal static class FamilySymbolMixin
    {
        internal static FamilySymbol EnsureAvailability(this FamilySymbol familySymbol)
        {
            if (familySymbol.IsActive)
            {
                return familySymbol;
            }

            return DocumentMixin.Transaction(familySymbol.Document, "Activate Family Symbol", () =>
            {
                familySymbol.Activate();
                return familySymbol;
            });
        }
    }
}

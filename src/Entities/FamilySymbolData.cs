/*
 * Names a family and one of its types, with an RfaId that may be null.
 */
namespace Braletor.Goujianwu.Revit.Plugin.Entities
{
    public class FamilySymbolData
    {
        public string FamilyName { get; set; }

        public string FamilySymbolName { get; set; }

        public long? RfaId { get; set; }
    }
}

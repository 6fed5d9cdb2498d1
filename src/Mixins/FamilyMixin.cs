/*
 * Extension helpers on a Revit Family. The family's types are found by scanning its whole document
 * for every FamilySymbol whose owning family id matches. The category comes from the first such
 * type. A last-use time is stamped on the family through the schema-based WriteData helper.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.Revit.DB;
using Braletor.Goujianwu.Revit.Plugin.Schemas;

namespace Braletor.Goujianwu.Revit.Plugin.Mixins
{
    internal static class FamilyMixin
    {
        internal static ElementId GetCategoryId(this Family family)
        {
            // Null when the family has no types or when the first type has no category.
            return family.GetFamilySymbols().FirstOrDefault()?.Category?.Id;
        }

        internal static IEnumerable<FamilySymbol> GetFamilySymbols(this Family family)
        {
            return new FilteredElementCollector(family.Document).OfClass(typeof(FamilySymbol))
                .Cast<FamilySymbol>()
                .Where(symbol => symbol.Family.Id.Equals(family.Id));
        }

        internal static Family WriteTimeStamp(this Family family, bool withTransaction = true)
        {
                if (family != null)
                {
                    // The value is the seconds elapsed since a fixed reference moment. Invariant
                    // culture keeps '.' as the decimal point on any locale, so exactly one day
                    // after that moment is stored as "86400".
                    var timestampString = (DateTime.Now - new DateTime(2000, 1, 1)).TotalSeconds.ToString(CultureInfo.InvariantCulture);

                    family.WriteData<GoujianwuFamilyEntity, string>(GoujianwuFamilyEntity.LastUseTimeFieldName, timestampString, withTransaction);
                }
                
                return family;
            
        }
    }
}

/*
 * A document's recent-family list: its families stamped with a last-use time, most recently used
 * first, at most maxCount of them, each entry's FamilyPlaced wired to familyPlaced.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.Revit.DB;
using Braletor.Goujianwu.Revit.Plugin.Mixins;
using Braletor.Goujianwu.Revit.Plugin.Schemas;

namespace Braletor.Goujianwu.Revit.Plugin.Recent
{
    internal class FamilyDataCollection : List<FamilyData>
    {
        public FamilyDataCollection(Document document, int maxCount, System.Drawing.Size size,
            EventHandler familyPlaced = null)
        {
            Document = document;
            AddRange(new FilteredElementCollector(document).OfClass(typeof(Family)).Cast<Family>()
                .Select(family => new { Family = family, Time = LastUseTime(family) })
                .Where(item => item.Time.HasValue)
                .OrderByDescending(item => item.Time)
                .Take(maxCount)
                .Select(item => FamilyData.Create(item.Family, size)));
            ForEach(data => data.FamilyPlaced += familyPlaced);
        }

        private Document Document { get; }

        /// <summary>Drops the entries whose family is gone from the document or was renamed.</summary>
        public void Validate() => RemoveAll(data =>
            !(Document.GetElement(data.FamilyId) is Family family) || family.Name != data.FamilyName);

        private static double? LastUseTime(Family family) =>
            double.TryParse(family.ReadData<GoujianwuFamilyEntity, string>(GoujianwuFamilyEntity.LastUseTimeFieldName),
                NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds)
                ? seconds
                : (double?) null;
    }
}

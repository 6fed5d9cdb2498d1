/*
 * Contract that holds families waiting to be placed and families placed from the recent list. Its
 * getters take them back out, and ClearTasks resets both.
 */
using Braletor.Goujianwu.Revit.Plugin.Entities;
using Braletor.Goujianwu.Revit.Plugin.Recent;

namespace Braletor.Goujianwu.Revit.Plugin.Interfaces
{
    interface IFamilyTaskService
    {
        void AddFamilyToPlace(FamilyInstancePlacingData data);

        void AddFamilyPlacedFromRecent(FamilyData data);

        FamilyInstancePlacingData GetFamilyToPlace();

        FamilyData GetFamilyPlacedFromRecent();

        void ClearTasks();
    }
}

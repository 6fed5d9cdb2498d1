/*
 * Holds two first-in, first-out queues: one of families waiting to be placed and one of families
 * the user chose from the recent list. Null inputs are dropped, and each getter returns null
 * instead of throwing when its queue is empty.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using Braletor.Goujianwu.Revit.Plugin.Entities;
using Braletor.Goujianwu.Revit.Plugin.Interfaces;
using Braletor.Goujianwu.Revit.Plugin.Recent;
using Braletor.Goujianwu.Tools.Logger;

namespace Braletor.Goujianwu.Revit.Plugin.Services
{
    internal class FamilyTaskService : LogObject, IFamilyTaskService
    {
        private FamilyTaskService()
        {
            FamiliesToPlace = new Queue<FamilyInstancePlacingData>();
            FamiliesPlacedFromRecent = new Queue<FamilyData>();
        }

        /// <summary>
        /// These flags guard the getters so that dequeuing never runs on an empty queue.
        /// </summary>
        internal bool HasFamilyPlacedFromRecent => FamiliesPlacedFromRecent.Count > 0;

        internal bool HasFamilyToPlacePending => FamiliesToPlace.Count > 0;

        private Queue<FamilyData> FamiliesPlacedFromRecent { get; }

        private Queue<FamilyInstancePlacingData> FamiliesToPlace { get; }

        public void AddFamilyPlacedFromRecent(FamilyData data)
        {
            if (data == null)
                return;
            Debug($"User place family from recent family list:{data.FamilyName}");
            FamiliesPlacedFromRecent.Enqueue(data);
        }

        public void AddFamilyToPlace(FamilyInstancePlacingData data)
        {
            if (data == null)
                return;
            Debug($"Prepare to place family : [{data.FamilyFilePath}]-[{data.FamilyTypeName}]");
            FamiliesToPlace.Enqueue(data);
        }

        /// <summary>
        /// Clears only pending placements; the queue of recent-list families is kept.
        /// </summary>
        public void ClearTasks() => FamiliesToPlace.Clear();

        public FamilyData GetFamilyPlacedFromRecent() => !HasFamilyPlacedFromRecent ? null : FamiliesPlacedFromRecent.Dequeue();

        public FamilyInstancePlacingData GetFamilyToPlace() => !HasFamilyToPlacePending ? null : FamiliesToPlace.Dequeue();

    }
}

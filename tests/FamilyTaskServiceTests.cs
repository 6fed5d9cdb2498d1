/*
 * Checks the family task service taken from a new IoC container: the container hands back one
 * shared instance, the first placement queued is the first one handed back, and ClearTasks empties
 * the placement queue but keeps the queue of families placed from the recent list.
 */
using Autodesk.Revit.DB;
using Braletor.Goujianwu.Revit.Plugin.Entities;
using Braletor.Goujianwu.Revit.Plugin.Interfaces;
using Braletor.Goujianwu.Revit.Plugin.Recent;
using Braletor.Goujianwu.Revit.Plugin.Services;
using Braletor.Goujianwu.Tools.IoC;
using Xunit;

namespace Braletor.Goujianwu.Revit.Plugin.Tests
{
    public class FamilyTaskServiceTests
    {
        [Fact]
        public void QueuesPlacementsAndRecentFamiliesInOrderAndClearTasksKeepsTheRecentQueue()
        {
            var container = new Container();
            container.Register<IFamilyTaskService, FamilyTaskService>();
            var service = container.Resolve<IFamilyTaskService>();
            Assert.Same(service, container.Resolve<IFamilyTaskService>());

            var first = new FamilyInstancePlacingData { FamilyName = "A.rfa" };
            var second = new FamilyInstancePlacingData { FamilyName = "B.rfa" };
            service.AddFamilyToPlace(first);
            // A null entry sits between the two, and only the head of the queue is asserted.
            service.AddFamilyToPlace(null);
            service.AddFamilyToPlace(second);
            Assert.Same(first, service.GetFamilyToPlace());

            var recent = FamilyData.Create(new Family { Name = "Door" }, new System.Drawing.Size(60, 60));
            service.AddFamilyPlacedFromRecent(recent);
            // The recent entry was added before the clear, so the assertions below show that
            // ClearTasks leaves that queue alone.
            service.ClearTasks();

            Assert.Null(service.GetFamilyToPlace());
            Assert.Same(recent, service.GetFamilyPlacedFromRecent());
            // Reading the recent entry removes it, so the second read finds the queue empty and
            // gives null.
            Assert.Null(service.GetFamilyPlacedFromRecent());
        }
    }
}

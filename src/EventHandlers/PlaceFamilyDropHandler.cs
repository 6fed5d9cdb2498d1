/*
 * Drop handler whose Execute receives the target UI document and the dropped data, with an
 * external event service injected. The dropped data is the placement (FamilyInstancePlacingData),
 * which is queued and placed through PlaceFamilySymbolEventHandler, as ContentApplyService does.
 */
using System;
using Autodesk.Revit.UI;
using Braletor.Goujianwu.Core;
using Braletor.Goujianwu.Revit.Plugin.Entities;
using Braletor.Goujianwu.Revit.Plugin.Interfaces;
using Braletor.Goujianwu.Tools.IoC;

namespace Braletor.Goujianwu.Revit.Plugin.EventHandlers
{
    public class PlaceFamilyDropHandler : RuntimeObject, IDropHandler
    {
        [Inject] private IExternalEventService ExternalEventService { get; set; }

        [Inject] private IFamilyTaskService FamilyTaskService { get; set; }

        /// <summary>
        /// revit拖入文档的时候会触发这个事件
        /// </summary>
        public void Execute(UIDocument document, object data)
        {
            if (!(data is FamilyInstancePlacingData placingData))
                return;
            FamilyTaskService.ClearTasks();
            FamilyTaskService.AddFamilyToPlace(placingData);
            ExternalEventService.Raise<PlaceFamilySymbolEventHandler, Action<FamilyInstancePlacingData>>(null);
        }
    }
}

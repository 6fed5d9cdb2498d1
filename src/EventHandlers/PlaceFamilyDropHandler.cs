/*
 * Drop handler whose Execute receives the target UI document and the dropped data, with an
 * external event service injected.
 */
using Autodesk.Revit.UI;
using Braletor.Goujianwu.Core;
using Braletor.Goujianwu.Revit.Plugin.Interfaces;
using Braletor.Goujianwu.Tools.IoC;

namespace Braletor.Goujianwu.Revit.Plugin.EventHandlers
{
    public class PlaceFamilyDropHandler : RuntimeObject, IDropHandler
    {
        [Inject] private IExternalEventService ExternalEventService { get; set; }

        /// <summary>
        /// revit拖入文档的时候会触发这个事件
        /// </summary>
        public void Execute(UIDocument document, object data)
        {
        }
    }
}

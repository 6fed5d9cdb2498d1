/*
 * Data for one placement request, passed to the placing event handler. Both ids default to
 * InvalidElementId, which the handler reads as unset. A valid FamilySymbolId is used first, then
 * FamilyId with FamilyTypeName, and FamilyFilePath is loaded only when neither is set.
 */
using Autodesk.Revit.DB;
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.Core.Interfaces.Model;

namespace Braletor.Goujianwu.Revit.Plugin.Entities
{
    /// <summary>
    /// ExternalEvent -> ParameterizedEvent {FamilyInstancePlacingData} 载体
    /// <para>用以在操作与布置进程之间进行数据传递</para>
    /// </summary>
    public class FamilyInstancePlacingData
    {
        public IDetailedContent Content { get; set; }

        /// <summary>
        /// 目前的用途是给服务器回写放置了族的信息
        /// </summary>
        public OperationRelatedData Data { get; set; }

        public string FamilyFilePath { get; set; }

        public ElementId FamilyId { get; set; } = ElementId.InvalidElementId;

        public string FamilyName { get; set; }

        public string FamilyTypeName { get; set; }

        public ElementId FamilySymbolId { get; set; } = ElementId.InvalidElementId;
    }
}

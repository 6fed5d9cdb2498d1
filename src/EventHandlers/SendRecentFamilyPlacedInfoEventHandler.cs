/*
 * External event handler that takes the most recently placed family from the family task service.
 * When there is one and a document is active, it looks that family's element id up in the active
 * document.
 */
using Autodesk.Revit.UI;
using Braletor.Goujianwu.Revit.Plugin.Interfaces;
using Braletor.Goujianwu.Tools.IoC;
using Braletor.Goujianwu.Tools.Logger;

namespace Braletor.Goujianwu.Revit.Plugin.EventHandlers
{
    internal class SendRecentFamilyPlacedInfoEventHandler : LogObject, IExternalEventHandler
    {
        [Inject] private IFamilyTaskService FamilyTaskService { get; set; }

        public void Execute(UIApplication app)
        {
            // 族被放置
            var recentFamilyData = this.FamilyTaskService.GetFamilyPlacedFromRecent();

            if (recentFamilyData == null)
            {
                return;
            }

            // Null means no document is open.
            var document = app.ActiveUIDocument?.Document;

            if (document == null)
            {
                return;
            }

            app.ActiveUIDocument.Document.GetElement(recentFamilyData.FamilyId);
        }

        public string GetName()
        {
            return "SendRecentFamilyPlacedInfo";
        }
    }
}

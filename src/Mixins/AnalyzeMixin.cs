/*
 * Extends IAnalyzeSource with a helper that sends its UI event to an analyze service. It sends
 * nothing when the event name or the path is blank or when the service is null. Any exception is
 * logged on the source instead of being thrown.
 */
using System;
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Revit.Plugin.Interfaces;
using Braletor.Goujianwu.Tools.Mixins;
using Braletor.Goujianwu.Tools.OS;

namespace Braletor.Goujianwu.Revit.Plugin.Mixins
{
    internal static class AnalyzeMixin
    {
        internal static void SendUIEvent(this IAnalyzeSource analyzeSource, IAnalyzeService service
            , string path = null)
        {
            try
            {
                // An explicit path argument wins over the source's own Path, even when it is
                // blank, which then suppresses the send.
                var chosenPath = path ?? analyzeSource.Path;
                if (!string.IsNullOrWhiteSpace(analyzeSource.UIEvent) && !string.IsNullOrWhiteSpace(chosenPath) && service != null)
                    service.SendUIEvent(new UIEventEntity
                    {
                        Event = analyzeSource.UIEvent
                        ,
                        Path = chosenPath
                    });
            }
            catch (Exception e)
            {
                analyzeSource?.Error(e);
            }
        }
    }
}

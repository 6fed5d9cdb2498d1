/*
 * One entry of the recent-family list: the family's id, name and thumbnail. Placing it from the
 * list raises FamilyPlaced, queues it with the task service and raises the event handler that
 * takes it back.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Media;
using Autodesk.Revit.DB;
using Braletor.Goujianwu.Core;
using Braletor.Goujianwu.Revit.Plugin.EventHandlers;
using Braletor.Goujianwu.Revit.Plugin.Interfaces;
using Braletor.Goujianwu.Revit.Plugin.Mixins;
using Braletor.Goujianwu.Tools.IoC;

namespace Braletor.Goujianwu.Revit.Plugin.Recent
{
    internal class FamilyData : RuntimeObject
    {
        [Inject]
        private IFamilyTaskService FamilyTaskService { get; set; }

        [Inject]
        private IExternalEventService ExternalEventService { get; set; }

        public ElementId FamilyId { get; private set; }

        public string FamilyName { get; private set; }

        /// <summary>
        /// Made on first use from the first type's preview, null when it has none. The field is
        /// not of the image type, so that the class loads where WPF does not.
        /// </summary>
        public ImageSource Thumbnail => (ImageSource)(_thumbnail ?? (_thumbnail = CreateThumbnail()));

        private object _thumbnail;

        private Family Family { get; set; }

        private System.Drawing.Size Size { get; set; }

        public event EventHandler FamilyPlaced;

        public static FamilyData Create(Family family, System.Drawing.Size size) => new FamilyData
        {
            FamilyId = family.Id,
            FamilyName = family.Name,
            Family = family,
            Size = size
        };

        public void RaiseFamilyPlaced()
        {
            FamilyPlaced?.Invoke(this, EventArgs.Empty);
            FamilyTaskService.AddFamilyPlacedFromRecent(this);
            ExternalEventService.Raise<SendRecentFamilyPlacedInfoEventHandler>();
        }

        private ImageSource CreateThumbnail()
        {
            using (var bitmap = Family.GetFamilySymbols().FirstOrDefault()?.GetPreviewImage(Size))
                return bitmap?.ToImageSource();
        }
    }
}

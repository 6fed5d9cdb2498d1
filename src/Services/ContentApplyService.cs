/*
 * Applies a downloaded content item to the model. It fetches the item's details, asks the user to
 * pick a type, and works out which family symbol or file to use. It then queues that single
 * placement, raises an external event to place it and sends usage feedback. Recognize picks the
 * outcome. It reuses a cached type that has the same source id and type name, or renames on a name
 * clash, or stages the file in a temp folder.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Braletor.Goujianwu.Core;
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.Core.Events;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Revit.Plugin.EventHandlers;
using Braletor.Goujianwu.Revit.Plugin.Entities;
using Braletor.Goujianwu.Revit.Plugin.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.IoC;
using Braletor.Goujianwu.Tools.Mixins;
using Braletor.Goujianwu.Tools.OS;

namespace Braletor.Goujianwu.Revit.Plugin.Services
{
    public class ContentApplyService : RevitService, IContentApplyService
    {
        [Inject]
        private IApplicationService ApplicationService { get; set; }

        [Inject]
        private IExternalEventService ExternalEventService { get; set; }

        [Inject]
        private IFamilySymbolCache FamilySymbolCache { get; set; }

        [Inject]
        private IFamilyTaskService FamilyTaskService { get; set; }

        [Inject]
        private IRfaService RfaService { get; set; }

        [Inject]
        private IViewService ViewService { get; set; }

        public event EventHandler<ContentAppliedEventArgs> ContentApplied;

        /// <summary>
        /// async void: failures in the awaited fetch are caught below and logged, and nothing is
        /// returned to the caller.
        /// </summary>
        public async void Apply(EntityId spaceId, EntityId partitionId, EntityId contentId,
            OperationRelatedData data = null)
        {
            try
            {
                var contentResult = await RfaService.GetContentDetail(spaceId, partitionId, contentId, null);
                // Any non-ok result ends the apply silently, with no type picker shown.
                if (contentResult.Result != Result.Success)
                    return;
                ViewService.SelectFamilyType(contentResult.Data, familyTypeNameResult =>
                {
                    if (familyTypeNameResult.Result != Result.Success)
                        return;
                    // The content name is parsed as a file name so the family name keeps its
                    // extension, which Recognize splits and renames.
                    var file = new FileName(contentResult.Data.Name);
                    var entity = new FamilyInstancePlacingData
                    {
                        FamilyName = file.Name
                        ,
                        FamilyFilePath = contentResult.Data.ContentLocalPath
                        ,
                        Content = contentResult.Data
                        ,
                        FamilyTypeName = familyTypeNameResult.Data
                        ,
                        Data = data
                    };
                    Recognize(entity);

                    // Clearing first leaves this entity as the only pending placement, so any
                    // earlier unplaced task is discarded.
                    FamilyTaskService.ClearTasks();
                    FamilyTaskService.AddFamilyToPlace(entity);
                    // OnContentApplied is passed as the callback argument, letting the handler
                    // raise ContentApplied with the placed data.
                    ExternalEventService.Raise<PlaceFamilySymbolEventHandler, Action<FamilyInstancePlacingData>>(OnContentApplied);
                    ApplicationService.Feedback(new FeedbackEntity
                    {
                        Type = FeedbackType.AddContent
                        ,
                        Content = new { entity.Content, entity.FamilyName, entity.FamilyTypeName }
                    });
                    ViewService.CloseMainView();
                });
            }
            catch (Exception e)
            {
                Error(e);
            }
        }

        public void Apply(IContent content, OperationRelatedData data = null) =>
            Apply(content.SpaceId, content.PartitionId, content.Id, data);

        private void OnContentApplied(FamilyInstancePlacingData data) => ContentApplied?.Invoke(this,
            new ContentAppliedEventArgs(data.Content, new { }));

        /// <summary>
        /// Resolves how the family will be loaded and changes data in place; exceptions are logged,
        /// leaving data as far as it got.
        /// </summary>
        private void Recognize(FamilyInstancePlacingData data, int index = 0)
        {
            try
            {
                if (data.FamilyId != ElementId.InvalidElementId)
                    return;
                var file = new FileName(data.FamilyName);
                // A system family here means the content lists exactly one type and that type's
                // name is blank.
                var isSystemFamily = data.Content.FamilyTypes?.Length == 1 &&
                                     string.IsNullOrWhiteSpace(data.Content.FamilyTypes?.FirstOrDefault());
                var id = FamilySymbolCache.GetFamilySymbolId(data.Content.ContentSourceId.AsInt64(),
                    data.FamilyTypeName);
                // Same source and type name already loaded: the existing symbol id is reused and
                // the file is left as is.
                if (id != null)
                    data.FamilySymbolId = new ElementId((int) id);
                else if (FamilySymbolCache.HasFamilySymbol(file.NameWithoutExtension, data.FamilyTypeName))
                {
                    // Renames on a clash. For example, "Door.rfa" becomes "Door (1).rfa". The
                    // recursive call starts index at 0 again, so a second clash turns it into
                    // "Door (1) (1).rfa".
                    file.Name = $"{file.NameWithoutExtension} ({++index}){file.Extension}";
                    // For a system family, the type name follows the new family name, so the next
                    // check does not clash on the old type name.
                    if (isSystemFamily)
                        data.FamilyTypeName = file.NameWithoutExtension;
                    data.FamilyName = file.Name;
                    Recognize(data);
                }
                else
                {
                    // Stages under temp\processId\contentId\fileName. The Replace collapses the
                    // doubled backslash left because the temp path already ends with one.
                    var fileInfo = new FileInfo($@"{Path.GetTempPath()}\{System.Diagnostics.Process.GetCurrentProcess().Id}\{data.Content.Id.AsInt64()}\{file.Name}".Replace(@"\\", @"\"));
                    // An existing staged file is reused without copying again; otherwise the
                    // folder is created and the file is copied, overwriting anything there.
                    if (!fileInfo.Exists)
                    {
                        if (fileInfo.Directory?.Exists != true)
                            fileInfo.Directory?.Create();
                        System.IO.File.Copy(data.FamilyFilePath, fileInfo.FullName, true);
                    }
                    data.FamilyFilePath = fileInfo.FullName;
                }
            }
            catch (Exception e)
            {
                Error(e);
            }
        }
    }
}

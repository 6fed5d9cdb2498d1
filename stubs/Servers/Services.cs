/*
 * Stand-ins for the product's servers and library window, not the product's code: they print and
 * record what they are asked. The view's type picker answers with PickedTypeName (the first type
 * when it is null, a cancel when it names no type); the user service is signed in as one local
 * user; the content service serves the content folder (ContentFolder/<contentId>/<name>.rfa, a
 * stand-in family file that lists its types).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Interfaces.Model;

namespace Braletor.Goujianwu.Stubs
{
    public class ViewService : IViewService
    {
        public List<string> Calls { get; } = new List<string>();

        public string PickedTypeName { get; set; }

        public void ShowSpace(SpaceType spaceType, string searchText) => Record($"ShowSpace({spaceType}, {searchText ?? "null"})");

        public void SelectFamilyType(IDetailedContent content, Action<ResultData<string>> callback) =>
            SelectFamilyType(content.Name, content.FamilyTypes, callback);

        public void SelectFamilyType(string familyName, string[] familyTypeNames, Action<ResultData<string>> callback)
        {
            Record($"SelectFamilyType({familyName}: {string.Join(", ", familyTypeNames)})");
            var picked = PickedTypeName ?? familyTypeNames.FirstOrDefault();
            callback(familyTypeNames.Contains(picked)
                ? new ResultData<string>(Result.Success, picked)
                : new ResultData<string>(Result.Cancelled));
        }

        public void ShowMessageDialog(MessageDialogData data) => Record($"ShowMessageDialog({data.Header}: {data.Message})");

        public void CloseMainView() => Record("CloseMainView()");

        private void Record(string call)
        {
            Calls.Add(call);
            Console.WriteLine("[view] " + call);
        }
    }

    public class UserService : IUserService
    {
        public UserEntity User { get; set; } = new UserEntity { Id = new EntityId(1), Name = "local" };

        public bool SingleSignOnSucceeds { get; set; } = true;

        public void EnsureLoggedIn(Func<Task> loggedIn, Action notLoggedIn)
        {
            if (User != null)
                loggedIn().Wait();
            else
                notLoggedIn();
        }

        public Task<ResultData<string>> SingleSignOn(string url) => Task.FromResult(SingleSignOnSucceeds && User != null
            ? new ResultData<string>(Result.Success, $"{url}{(url.Contains("?") ? "&" : "?")}user={User.Id}")
            : new ResultData<string>(Result.Failed));

        public Task<ResultData<UserEntity>> GetUser() => Task.FromResult(User != null
            ? new ResultData<UserEntity>(Result.Success, User)
            : new ResultData<UserEntity>(Result.Failed));
    }

    public class RfaService : IRfaService
    {
        public RfaService(string contentFolder)
        {
            ContentFolder = contentFolder;
        }

        public string ContentFolder { get; }

        public Task<ResultData<IDetailedContent>> GetContentDetail(EntityId spaceId, EntityId partitionId,
            EntityId contentId, IProgress<double> progress)
        {
            var file = Directory.Exists(Path.Combine(ContentFolder, contentId.ToString()))
                ? Directory.GetFiles(Path.Combine(ContentFolder, contentId.ToString()), "*.rfa").FirstOrDefault()
                : null;
            Console.WriteLine($"[content] detail of {contentId}: {file ?? "not found"}");
            if (file == null)
                return Task.FromResult(new ResultData<IDetailedContent>(Result.Failed));
            progress?.Report(1);
            var types = File.ReadAllLines(file).Select(line => line.Trim())
                .Where(line => line.Length > 0 && !line.StartsWith("Category:")).ToArray();
            return Task.FromResult(new ResultData<IDetailedContent>(Result.Success, new Content
            {
                Id = contentId, SpaceId = spaceId, PartitionId = partitionId, ContentSourceId = contentId,
                Name = Path.GetFileName(file), ContentLocalPath = file, FamilyTypes = types.Length == 0 ? new[] { "" } : types
            }));
        }
    }

    public class Content : IDetailedContent
    {
        public EntityId Id { get; set; }
        public EntityId SpaceId { get; set; }
        public EntityId PartitionId { get; set; }
        public string Name { get; set; }
        public EntityId ContentSourceId { get; set; }
        public string ContentLocalPath { get; set; }
        public string[] FamilyTypes { get; set; }
    }

    public class ApplicationService : IApplicationService
    {
        public List<FeedbackEntity> Sent { get; } = new List<FeedbackEntity>();

        public void Feedback(FeedbackEntity feedback)
        {
            Sent.Add(feedback);
            Console.WriteLine($"[server] feedback {feedback.Type}");
        }
    }

    public class AnalyzeService : IAnalyzeService
    {
        public List<UIEventEntity> Sent { get; } = new List<UIEventEntity>();

        public void SendUIEvent(UIEventEntity entity)
        {
            Sent.Add(entity);
            Console.WriteLine($"[analyze] {entity.Event} at {entity.Path}");
        }
    }
}

/*
 * The product's services, which the add-in calls and its host (the library's window and servers)
 * provides.
 */
using System;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.Core.Events;
using Braletor.Goujianwu.Core.Interfaces.Model;

namespace Braletor.Goujianwu.Core.Interfaces.Model
{
    public interface IContent
    {
        EntityId Id { get; }

        EntityId SpaceId { get; }

        EntityId PartitionId { get; }

        string Name { get; }
    }

    public interface IDetailedContent : IContent
    {
        EntityId ContentSourceId { get; }

        string ContentLocalPath { get; }

        string[] FamilyTypes { get; }
    }
}

namespace Braletor.Goujianwu.Core.Interfaces
{
    public enum SpaceType
    {
        PersonalSpace,
        SocialSpace
    }

    public interface IViewService
    {
        void ShowSpace(SpaceType spaceType, string searchText);

        void SelectFamilyType(IDetailedContent content, Action<ResultData<string>> callback);

        void SelectFamilyType(string familyName, string[] familyTypeNames, Action<ResultData<string>> callback);

        void ShowMessageDialog(MessageDialogData data);

        void CloseMainView();
    }

    public interface IUserService
    {
        /// <summary>Runs loggedIn once a user is signed in, otherwise notLoggedIn.</summary>
        void EnsureLoggedIn(Func<Task> loggedIn, Action notLoggedIn);

        Task<ResultData<string>> SingleSignOn(string url);

        Task<ResultData<UserEntity>> GetUser();
    }

    public interface IAnalyzeService
    {
        void SendUIEvent(UIEventEntity entity);
    }

    public interface IRfaService
    {
        /// <summary>The content's details with its file downloaded to ContentLocalPath.</summary>
        Task<ResultData<IDetailedContent>> GetContentDetail(EntityId spaceId, EntityId partitionId,
            EntityId contentId, IProgress<double> progress);
    }

    public interface IApplicationService
    {
        void Feedback(FeedbackEntity feedback);
    }

    public interface IContentApplyService
    {
        event EventHandler<ContentAppliedEventArgs> ContentApplied;

        void Apply(EntityId spaceId, EntityId partitionId, EntityId contentId, OperationRelatedData data = null);

        void Apply(IContent content, OperationRelatedData data = null);
    }

    public interface IDispatcherService
    {
        void DispatcherInvoke(Action action);

        void DispatcherInvokeAsync(Action action);
    }
}

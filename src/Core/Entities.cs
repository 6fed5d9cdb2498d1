/*
 * The product's shared data: results of service calls, ids, content, and what is sent to the
 * servers.
 */
using System;
using System.Globalization;
using Braletor.Goujianwu.Core.Interfaces.Model;

namespace Braletor.Goujianwu.Core.Entities.Misc
{
    public enum Result
    {
        Success,
        Failed,
        Cancelled
    }

    public class ResultData<T>
    {
        public ResultData(Result result, T data = default(T))
        {
            Result = result;
            Data = data;
        }

        public Result Result { get; }

        public T Data { get; }
    }

    public class EntityId : IEquatable<EntityId>
    {
        private readonly long _value;

        public EntityId(long value)
        {
            _value = value;
        }

        public long AsInt64() => _value;

        public bool Equals(EntityId other) => other is object && other._value == _value;

        public override bool Equals(object obj) => Equals(obj as EntityId);

        public override int GetHashCode() => _value.GetHashCode();

        public override string ToString() => _value.ToString(CultureInfo.InvariantCulture);
    }

    public class MessageDialogData
    {
        public string Header { get; set; }

        public string Message { get; set; }
    }

    /// <summary>Where an operation came from, sent back to the server with what it did.</summary>
    public class OperationRelatedData
    {
        public string Source { get; set; }
    }

    public class UserEntity
    {
        public EntityId Id { get; set; }

        public string Name { get; set; }
    }

    public class UIEventEntity
    {
        public string Event { get; set; }

        public string Path { get; set; }
    }

    public enum FeedbackType
    {
        AddContent
    }

    public class FeedbackEntity
    {
        public FeedbackType Type { get; set; }

        public object Content { get; set; }
    }
}

namespace Braletor.Goujianwu.Core.Events
{
    public class ContentAppliedEventArgs : EventArgs
    {
        public ContentAppliedEventArgs(IDetailedContent content, object data)
        {
            Content = content;
            Data = data;
        }

        public IDetailedContent Content { get; }

        public object Data { get; }
    }
}

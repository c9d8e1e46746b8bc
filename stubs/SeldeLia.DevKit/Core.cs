// Stand-in for the SeldeLia.DevKit framework's Core part (no registry serves it): localized messages,
// string checks, results and query markers, as far as the Administration module calls them.
using System.Resources;

namespace SeldeLia.DevKit.Core.Exceptions
{
    /// <summary>A value for a message's {n} slot: a resource key looked up in its resource type, or plain text.</summary>
    public class MessagePlaceholder
    {
        private readonly string _text;
        private readonly Type? _resourceType;

        private MessagePlaceholder(string text, Type? resourceType)
        {
            _text = text;
            _resourceType = resourceType;
        }

        public static MessagePlaceholder CreateResource(string key, Type resourceType) => new(key, resourceType);

        public static MessagePlaceholder CreatePlainText(string text) => new(text, null);

        public override string ToString() => _resourceType is null ? _text : Localize(_text, _resourceType);

        /// <summary>Looks the key up in the resource type's ResourceManager and fills its slots with the placeholders.</summary>
        public static string Localize(string key, Type resourceType, IEnumerable<MessagePlaceholder>? placeholders = null)
        {
            var resourceManager = (ResourceManager)resourceType.GetProperty("ResourceManager")!.GetValue(null)!;
            var text = resourceManager.GetString(key) ?? key;
            return placeholders is null ? text : string.Format(text, placeholders.Select(p => p.ToString()).ToArray<object>());
        }
    }
}

namespace SeldeLia.DevKit.Core.Extensions
{
    public static class StringExtensions
    {
        public static bool IsNullOrEmptyOrWhiteSpace(this string? value) => string.IsNullOrWhiteSpace(value);

        public static bool IsAlphanumericAndUnderscore(this string value) =>
            value.All(c => char.IsAsciiLetterOrDigit(c) || c == '_');
    }
}

namespace SeldeLia.DevKit.Core.Helpers
{
    public class Result<T>
    {
        public bool IsSuccess { get; private init; }
        public T? Value { get; private init; }
        public string? Error { get; private init; }

        public static Result<T> Success(T value) => new() { IsSuccess = true, Value = value };
        public static Result<T> Failure(string error) => new() { Error = error };
    }

    public class CommandResult
    {
        public string Message { get; private init; } = "";
        public string Id { get; private init; } = "";

        public static CommandResult Create(string message = "", string id = "") => new() { Message = message, Id = id };
    }

    public class QueryOptions
    {
    }

    /// <summary>Marks a query whose result the dispatcher leaves out of its log.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DoNotLogQueryResultAttribute : Attribute
    {
    }
}

namespace SeldeLia.DevKit.Core.Resources
{
    public static class ValidationMessage
    {
        public const string Required = nameof(Required);
    }
}

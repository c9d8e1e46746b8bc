// Stand-in for the SeldeLia.DevKit framework's Domain part (no registry serves it): the aggregate base,
// domain events and exceptions, and the repository contract, as far as the Administration module calls them.
using MediatR;
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;
using SeldeLia.DevKit.Core.Exceptions;
using SeldeLia.DevKit.Domain.Events;
using SeldeLia.DevKit.Infrastructure.Database;

namespace SeldeLia.DevKit.Domain.Entities
{
    public abstract class AggregateRoot
    {
        // Not a property, so it stays out of storage; null on a loaded entity until an event is added.
        private List<IDomainEvent>? _domainEvents;

        protected AggregateRoot()
        {
            Id = ObjectId.GenerateNewId().ToString();
            CreationTime = DateTimeOffset.Now;
        }

        public string Id { get; private set; }
        public int Version { get; private set; }

        [BsonSerializer(typeof(CreationTimeSerializer))]
        public DateTimeOffset CreationTime { get; private set; }

        public IReadOnlyCollection<IDomainEvent> GetDomainEvents() => _domainEvents?.ToList() ?? [];

        protected void AddDomainEvent(IDomainEvent domainEvent) => (_domainEvents ??= []).Add(domainEvent);

        /// <summary>Records a change: the invariants must hold, and the version moves on.</summary>
        protected void TrackChange(string change)
        {
            CheckInvariants();
            Version++;
        }

        protected abstract void CheckInvariants();
    }
}

namespace SeldeLia.DevKit.Domain.Events
{
    public interface IDomainEvent : INotification
    {
    }
}

namespace SeldeLia.DevKit.Domain.Exceptions
{
    /// <summary>A broken domain rule; its message is the localized text of the key.</summary>
    public class DomainException(string message, Type resourceType, List<MessagePlaceholder>? messagePlaceholder = null)
        : Exception(MessagePlaceholder.Localize(message, resourceType, messagePlaceholder));
}

namespace SeldeLia.DevKit.Domain.Services
{
    public interface IBaseAggregateRepository<T> where T : Entities.AggregateRoot
    {
        void Add(T entity);
        Task AddAsync(T entity);
        Task<T?> GetByIdAsync(string id);
        Task<IEnumerable<T>> GetListAsync();

        /// <summary>Replaces the stored entity only where its version is still oldVersion, else throws.</summary>
        Task ConcurrencySafeUpdateAsync(T entity, int oldVersion);
    }
}

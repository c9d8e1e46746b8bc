// Stand-in for the SeldeLia.DevKit framework's Infrastructure part (no registry serves it): the MongoDB context
// and base repository, AutoMapper registration and the licence check, as the Administration module calls them.
using System.Collections.Concurrent;
using Microsoft.Extensions.DependencyInjection;
using MongoDB.Bson;
using MongoDB.Bson.IO;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Serializers;
using MongoDB.Driver;
using SeldeLia.DevKit.Domain.Entities;
using SeldeLia.DevKit.Domain.Services;

namespace SeldeLia.DevKit.Infrastructure.Database
{
    public class MongoDbSettings
    {
        public string ConnectionString { get; set; } = "";
        public string DatabaseName { get; set; } = "";
    }

    /// <summary>Opens the database and fills each IMongoCollection property of the subclass with the collection
    /// named prefix + property name, then lets the subclass create its indexes.</summary>
    public abstract class MongoDbContext
    {
        private static readonly ConcurrentDictionary<string, MongoClient> Clients = new();

        protected MongoDbContext(MongoDbSettings mongoDbSettings, string collectionPrefix)
        {
            var database = Clients.GetOrAdd(mongoDbSettings.ConnectionString, c => new MongoClient(c))
                .GetDatabase(mongoDbSettings.DatabaseName);
            var getCollection = typeof(IMongoDatabase).GetMethod(nameof(IMongoDatabase.GetCollection))!;
            foreach (var property in GetType().GetProperties())
            {
                if (property.PropertyType.IsGenericType &&
                    property.PropertyType.GetGenericTypeDefinition() == typeof(IMongoCollection<>))
                    property.SetValue(this, getCollection.MakeGenericMethod(property.PropertyType.GetGenericArguments())
                        .Invoke(database, [collectionPrefix + property.Name, null]));
            }

            CreateIndexes();
        }

        protected abstract void CreateIndexes();
    }

    public abstract class MongoDbBaseAggregateRepository<T>(IMongoCollection<T> collection) : IBaseAggregateRepository<T>
        where T : AggregateRoot
    {
        public void Add(T entity) => collection.InsertOne(entity);

        public Task AddAsync(T entity) => collection.InsertOneAsync(entity);

        public async Task<T?> GetByIdAsync(string id) => await collection.Find(e => e.Id == id).FirstOrDefaultAsync();

        public async Task<IEnumerable<T>> GetListAsync() => await collection.Find(FilterDefinition<T>.Empty).ToListAsync();

        public async Task ConcurrencySafeUpdateAsync(T entity, int oldVersion)
        {
            var result = await collection.ReplaceOneAsync(e => e.Id == entity.Id && e.Version == oldVersion, entity);
            if (result.MatchedCount == 0)
                throw new InvalidOperationException(
                    $"{typeof(T).Name} {entity.Id} was changed or removed since version {oldVersion} was read.");
        }
    }

    /// <summary>Stores a DateTimeOffset as { DateTime, Ticks, Offset } and names its DateTime member, so that
    /// queries can sort on CreationTime.DateTime.</summary>
    public class CreationTimeSerializer : StructSerializerBase<DateTimeOffset>, IBsonDocumentSerializer
    {
        public override void Serialize(BsonSerializationContext context, BsonSerializationArgs args, DateTimeOffset value)
        {
            var writer = context.Writer;
            writer.WriteStartDocument();
            writer.WriteDateTime("DateTime", BsonUtils.ToMillisecondsSinceEpoch(value.UtcDateTime));
            writer.WriteInt64("Ticks", value.Ticks);
            writer.WriteInt32("Offset", (int)value.Offset.TotalMinutes);
            writer.WriteEndDocument();
        }

        public override DateTimeOffset Deserialize(BsonDeserializationContext context, BsonDeserializationArgs args)
        {
            var document = BsonDocumentSerializer.Instance.Deserialize(context);
            return new DateTimeOffset(document["Ticks"].AsInt64, TimeSpan.FromMinutes(document["Offset"].AsInt32));
        }

        public bool TryGetMemberSerializationInfo(string memberName, out BsonSerializationInfo serializationInfo)
        {
            serializationInfo = memberName == nameof(DateTimeOffset.DateTime)
                ? new BsonSerializationInfo(memberName, new DateTimeSerializer(), typeof(DateTime))
                : null!;
            return serializationInfo is not null;
        }
    }
}

namespace SeldeLia.DevKit.Infrastructure.Mapping
{
    public static class MappingExtensions
    {
        /// <summary>Registers AutoMapper with the profiles of the assembly that holds T.</summary>
        public static IServiceCollection AddMappingProfileFromAssemblyContaining<T>(this IServiceCollection services) =>
            services.AddAutoMapper(typeof(T));
    }
}

namespace SeldeLia.DevKit.Infrastructure.Services.LicenseValidator
{
    /// <summary>Stand-in for the framework's licence check. No licence can be had here, so it always refuses:
    /// no key, setting or date makes it pass.</summary>
    public static class LicenseValidatorService
    {
        public static bool ValidateLicense(IServiceCollection services, int moduleId, string moduleName) => false;
    }
}

/*
 * Maps the administration data to MongoDB, with one collection of roles and one of permissions.
 * The settings and the "CB_" string go to the base context, and the CreateIndexes override adds a
 * unique ascending index on SystemName to each collection, so the database refuses two roles or
 * two permissions with the same system name.
 */
using SeldeLia.DevKit.Administration.Domain.Permissions;
using SeldeLia.DevKit.Administration.Domain.Roles;
using SeldeLia.DevKit.Infrastructure.Database;
using MongoDB.Driver;

namespace SeldeLia.DevKit.Administration.Infrastructure;

internal class AdministrationDbContext : MongoDbContext
{
    public AdministrationDbContext(MongoDbSettings mongoDbSettings) : base(mongoDbSettings, "CB_")
    {
    }

    public IMongoCollection<Role> Roles { get; private set; }
    public IMongoCollection<Permission> Permissions { get; private set; }

    protected override void CreateIndexes()
    {
        // The index is named after the property. A second Role insert with an existing SystemName
        // fails at the database, whatever the callers checked first.
        Roles.Indexes.CreateOne(new CreateIndexModel<Role>(Builders<Role>.IndexKeys.Ascending(x => x.SystemName), new CreateIndexOptions
        {
            Name = nameof(Role.SystemName),
            Unique = true
        }));
        Permissions.Indexes.CreateOne(new CreateIndexModel<Permission>(Builders<Permission>.IndexKeys.Ascending(x => x.SystemName), new CreateIndexOptions
        {
            Name = nameof(Permission.SystemName),
            Unique = true
        }));
    }
}

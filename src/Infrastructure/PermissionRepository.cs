/*
 * Mongo store of Permission aggregates offering paged search, counting, group-name listing and
 * name-uniqueness checks. SearchAsync and CountAsync build the same filter through GetFilter, so
 * the count covers exactly the set being paged.
 */
using SeldeLia.DevKit.Administration.Domain.Permissions;
using SeldeLia.DevKit.Core.Extensions;
using SeldeLia.DevKit.Infrastructure.Database;
using MongoDB.Bson;
using MongoDB.Driver;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace SeldeLia.DevKit.Administration.Infrastructure;

internal class PermissionRepository : MongoDbBaseAggregateRepository<Permission>, IPermissionRepository
{
    private readonly IMongoCollection<Permission> _permissions;

    public PermissionRepository(AdministrationDbContext dbContext) : base(dbContext.Permissions)
    {
        _permissions = dbContext.Permissions;
    }

    public async Task<IEnumerable<Permission>> SearchAsync(string term, string groupName, int pageNumber, int recordsPerPage)
    {
        var filter = GetFilter(term, groupName);

        // Sorts newest first by creation time.
        var sort = Builders<Permission>.Sort.Descending(u => u.CreationTime.DateTime);

        // Pages are numbered from 1, so page 3 with 20 records per page skips 40 and returns
        // records 41 to 60.
        var permissions = await _permissions
            .Find(filter)
            .Sort(sort)
            .Skip(recordsPerPage * (pageNumber - 1))
            .Limit(recordsPerPage)
            .ToListAsync();

        return permissions;
    }

    public async Task<long> CountAsync(string term, string groupName)
    {
        var filter = GetFilter(term, groupName);

        return await _permissions.CountDocumentsAsync(filter);
    }

    private FilterDefinition<Permission> GetFilter(string term, string groupName)
    {
        var filterBuilder = Builders<Permission>.Filter;
        var filters = new List<FilterDefinition<Permission>>();

        // A blank group name adds no group filter, while a given one must equal GroupName exactly.
        if (!groupName.IsNullOrEmptyOrWhiteSpace())
        {
            filters.Add(filterBuilder.Eq(u => u.GroupName, groupName));
        }

        if (!term.IsNullOrEmptyOrWhiteSpace())
        {
            // Escaping makes regex symbols literal, so "a.b" matches only that text. The "i"
            // option ignores case, and the unanchored pattern matches anywhere in each of the four
            // fields.
            var pattern = Regex.Escape(term);
            filters.Add(filterBuilder.Or
                (
                    filterBuilder.Regex(u => u.Id, new BsonRegularExpression(pattern, "i")),
                    filterBuilder.Regex(u => u.GroupName, new BsonRegularExpression(pattern, "i")),
                    filterBuilder.Regex(u => u.SystemName, new BsonRegularExpression(pattern, "i")),
                    filterBuilder.Regex(u => u.DisplayName, new BsonRegularExpression(pattern, "i"))
                )
            );
        }

        // Both filters must hold when present, and with neither, Empty matches every permission.
        return filters.Count > 0 ? filterBuilder.And(filters) : filterBuilder.Empty;
    }

    public async Task<IEnumerable<string>> GetGroupsName()
    {
        // Returns the distinct group names across all permissions, selected by the field name
        // GroupName.
        var groupsName = await _permissions
            .Distinct<string>(field: nameof(Permission.GroupName), FilterDefinition<Permission>.Empty)
            .ToListAsync();

        return groupsName;
    }

    public bool DisplayNameIsUnique(string? permissionId, string name)
    {
        // Takes the first permission with this exact name, which is unique if none exists or it
        // has the same Id. A null permissionId therefore treats any match with an Id as a clash.
        var existingPermission = _permissions.Find(e => e.DisplayName == name).FirstOrDefault();

        return existingPermission == null || existingPermission.Id == permissionId;
    }

    public bool SystemNameIsUnique(string? permissionId, string name)
    {
        // Same rule as DisplayNameIsUnique, applied to SystemName.
        var existingPermission = _permissions.Find(e => e.SystemName == name).FirstOrDefault();

        return existingPermission == null || existingPermission.Id == permissionId;
    }
}

/*
 * Mongo store of Role aggregates with name-uniqueness checks, lookup by display name, and
 * permissions merged across roles.
 */
using SeldeLia.DevKit.Administration.Domain.Roles;
using SeldeLia.DevKit.Infrastructure.Database;
using MongoDB.Driver;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SeldeLia.DevKit.Administration.Infrastructure;

internal class RoleRepository : MongoDbBaseAggregateRepository<Role>, IRoleRepository
{
    private readonly IMongoCollection<Role> _roles;
    public RoleRepository(AdministrationDbContext dbContext) : base(dbContext.Roles)
    {
        _roles = dbContext.Roles;
    }

    /// <summary>
    /// Unique when no role has this name or the first match has this role's Id, and
    /// SystemNameIsUnique applies the same rule.
    /// </summary>
    public bool DisplayNameIsUnique(string? roleId, string name)
    {
        var existingRole = _roles.Find(e => e.DisplayName == name).FirstOrDefault();

        return existingRole == null || existingRole.Id == roleId;
    }

    public bool SystemNameIsUnique(string? roleId, string name)
    {
        var existingRole = _roles.Find(e => e.SystemName == name).FirstOrDefault();

        return existingRole == null || existingRole.Id == roleId;
    }

    public async Task<Role?> GetByNameAsync(string roleName)
    {
        // Matches DisplayName, not SystemName, and returns null when no role has it.
        return await _roles.Find(e => e.DisplayName == roleName).FirstOrDefaultAsync();
    }

    public async Task<IEnumerable<string>> GetRolePermissions(IEnumerable<string> roles)
    {
        // Selects roles by SystemName and fetches only their permission lists, then flattens and
        // deduplicates them, so roles with [x, y] and [y, z] give x, y, z.
        var data = await _roles.Find(e => roles.Contains(e.SystemName)).Project(e => e.Permissions).ToListAsync();

        return data.SelectMany(e => e).Distinct();
    }
}

/*
 * Persistence contract for Role aggregates: lookup by name, name uniqueness checks and gathering
 * the permissions of a set of roles.
 */
using SeldeLia.DevKit.Domain.Services;

namespace SeldeLia.DevKit.Administration.Domain.Roles;

public interface IRoleRepository : IBaseAggregateRepository<Role>
{
    Task<Role?> GetByNameAsync(string roleName);
    bool DisplayNameIsUnique(string id, string name);
    bool SystemNameIsUnique(string id, string name);
    Task<IEnumerable<string>> GetRolePermissions(IEnumerable<string> roles);
}

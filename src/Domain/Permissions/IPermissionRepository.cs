/*
 * Persistence contract for Permission aggregates: the uniqueness checks that Permission's policy
 * validation calls, plus counting, paged search and listing of distinct group names.
 */
using SeldeLia.DevKit.Domain.Services;

namespace SeldeLia.DevKit.Administration.Domain.Permissions;

public interface IPermissionRepository: IBaseAggregateRepository<Permission>
{
    bool DisplayNameIsUnique(string id, string name);
    bool SystemNameIsUnique(string id, string name);
    Task<long> CountAsync(string? term, string? groupName);
    Task<IEnumerable<string>> GetGroupsName();
    Task<IEnumerable<Permission>> SearchAsync(string? term, string? groupName, int pageNumber, int recordsPerPage);
}

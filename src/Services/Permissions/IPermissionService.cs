/*
 * Permission operations exposed to callers, each wrapped in Result: read all permissions, one
 * permission or the group names; run a paged search returning SearchOutputDto; and create or
 * update, both returning CommandResult.
 */
using SeldeLia.DevKit.Administration.Dtos.Permissions;
using SeldeLia.DevKit.Contracts.Dtos;
using SeldeLia.DevKit.Core.Helpers;

namespace SeldeLia.DevKit.Administration.Services.Permissions;

public interface IPermissionService
{
    Task<Result<IEnumerable<GetPermissionDto>>> GetPermissions();
    Task<Result<GetPermissionDto>> GetPermission(string id);
    Task<Result<IEnumerable<string>>> GetPermissionGroups();
    
    Task<Result<SearchOutputDto<GetPermissionDto>>> SearchPermissions(SearchPermissionsInputDto input);
    Task<Result<CommandResult>> CreatePermission(CreatePermissionDto input);
    Task<Result<CommandResult>> UpdatePermission(string id, UpdatePermissionDto input);
}

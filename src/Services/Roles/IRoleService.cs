/*
 * Role operations exposed to callers, each wrapped in Result: fetch one role by id or all roles,
 * and create or update returning CommandResult.
 */
using SeldeLia.DevKit.Administration.Dtos.Roles;
using SeldeLia.DevKit.Core.Helpers;

namespace SeldeLia.DevKit.Administration.Services.Roles;

public interface IRoleService
{
    Task<Result<GetRoleDto>> GetRole(string id);
    Task<Result<IEnumerable<GetRoleDto>>> GetRoles();

    Task<Result<CommandResult>> CreateRole(CreateRoleDto input);

    Task<Result<CommandResult>> UpdateRole(string id, UpdateRoleDto input);
}

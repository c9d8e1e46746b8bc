/*
 * Thin application service for roles, built like the permission service. Each call becomes a
 * use-case request sent through the inherited dispatcher, with queries for reads and commands for
 * writes. The Result from the handler is returned unchanged. Create and update pass the DTO's
 * permission list straight into the request.
 */
using SeldeLia.DevKit.Administration.Dtos.Roles;
using SeldeLia.DevKit.Administration.UseCases.Roles.CreateRole;
using SeldeLia.DevKit.Administration.UseCases.Roles.GetRole;
using SeldeLia.DevKit.Administration.UseCases.Roles.GetRoles;
using SeldeLia.DevKit.Administration.UseCases.Roles.UpdateRole;
using SeldeLia.DevKit.Application.Services;
using SeldeLia.DevKit.Core.Helpers;

namespace SeldeLia.DevKit.Administration.Services.Roles;

internal class RoleService : ApplicationService, IRoleService
{
    public RoleService(IRequestDispatcher requestDispatcher) : base(requestDispatcher)
    {
    }

    public async Task<Result<IEnumerable<GetRoleDto>>> GetRoles()
    {
        return await _requestDispatcher.SendQuery(new GetRolesRequest());
    }

    public async Task<Result<GetRoleDto>> GetRole(string id)
    {
        return await _requestDispatcher.SendQuery(new GetRoleRequest(id));
    }

    /// <summary>
    /// The role's permissions travel in the same command, so a role and its permissions are created
    /// in one request.
    /// </summary>
    public async Task<Result<CommandResult>> CreateRole(CreateRoleDto input)
    {
        return await _requestDispatcher.SendCommand(new CreateRoleRequest(input.DisplayName, input.SystemName, input.Permissions));
    }

    public async Task<Result<CommandResult>> UpdateRole(string id, UpdateRoleDto input)
    {
        // A null input throws a NullReferenceException before the command is built.
        return await _requestDispatcher.SendCommand(new UpdateRoleRequest(id, input.DisplayName, input.SystemName, input.Permissions));
    }
}

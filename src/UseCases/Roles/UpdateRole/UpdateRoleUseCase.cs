/*
 * Updates a role by loading it, applying the new names and permissions through the domain object,
 * saving it with an optimistic version check, and then publishing the domain events the role
 * collected. An unknown id ends the request with a role-not-found exception before anything
 * changes.
 */
using SeldeLia.DevKit.Administration.Exceptions;
using SeldeLia.DevKit.Administration.Domain.Roles;
using SeldeLia.DevKit.Administration.Infrastructure;
using SeldeLia.DevKit.Application.Commands;
using SeldeLia.DevKit.Application.Services;
using SeldeLia.DevKit.Core.Helpers;
using MediatR;
using Microsoft.Extensions.Logging;

namespace SeldeLia.DevKit.Administration.UseCases.Roles.UpdateRole;

internal class UpdateRoleUseCase : BaseCommandHandler, IRequestHandler<UpdateRoleRequest, CommandResult>
{
    private readonly IRoleRepository _roleRepository;
    private readonly AdministrationSettings _administrationSettings;
    
    public UpdateRoleUseCase(
        IRoleRepository roleRepository,
        IRequestDispatcher requestDispatcher,
        AdministrationSettings administrationSettings,
        ILogger<UpdateRoleUseCase> logger) : base(requestDispatcher, logger)
    {
        _roleRepository = roleRepository;
        _administrationSettings = administrationSettings;
    }

    public async Task<CommandResult> Handle(UpdateRoleRequest request, CancellationToken cancellationToken)
    {
        var role = await _roleRepository.GetByIdAsync(request.Id);
        if (role is null)
            throw AdministrationExceptions.RoleNotFound(request.Id);
        
        // The version is read before the domain calls, so the save is checked against the state
        // that was loaded.
        var oldVersion = role.Version;
        
        role.Update(_roleRepository, request.DisplayName, request.SystemName, _administrationSettings.AdminRole);
        role.UpdatePermissions(request.Permissions);
        
        await _roleRepository.ConcurrencySafeUpdateAsync(role, oldVersion);

        // Events are published only after the save returns, so a failed or conflicting save throws
        // first and no events go out.
        await PublishDomainEventsAsync(role.GetDomainEvents());
        
        return CommandResult.Create("",role.Id);
    }
}

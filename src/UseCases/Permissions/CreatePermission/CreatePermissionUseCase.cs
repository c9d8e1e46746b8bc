/*
 * Handles a create-permission request by building the permission, adding it to the repository,
 * publishing its domain events through the base handler and returning the new identifier in a
 * command result.
 */
using SeldeLia.DevKit.Application.Commands;
using SeldeLia.DevKit.Application.Services;
using SeldeLia.DevKit.Administration.Domain.Permissions;
using SeldeLia.DevKit.Core.Helpers;
using MediatR;
using Microsoft.Extensions.Logging;

namespace SeldeLia.DevKit.Administration.UseCases.Permissions.CreatePermission;

internal class CreatePermissionUseCase(
    IPermissionRepository permissionRepository,
    IRequestDispatcher requestDispatcher,
    ILogger<CreatePermissionUseCase> logger
) : BaseCommandHandler(requestDispatcher, logger), IRequestHandler<CreatePermissionRequest, CommandResult>
{
    private readonly IPermissionRepository _permissionRepository = permissionRepository;

    public async Task<CommandResult> Handle(CreatePermissionRequest request, CancellationToken cancellationToken)
    {
        Permission permission = Permission.Create(_permissionRepository, request.DisplayName, request.SystemName, request.GroupName);
        await _permissionRepository.AddAsync(permission);
        // Events are published only after AddAsync completes, so if saving throws, none are
        // published.
        await PublishDomainEventsAsync(permission.GetDomainEvents());
        return CommandResult.Create(id: permission.Id);
    }
}

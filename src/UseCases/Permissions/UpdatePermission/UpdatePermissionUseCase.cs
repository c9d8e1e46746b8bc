/*
 * Updates a permission in the same sequence as a role update: load it by id, remember its version,
 * apply the new names in the domain object, save with a version check, then publish the domain
 * events and return the id.
 */
using SeldeLia.DevKit.Administration.Exceptions;
using SeldeLia.DevKit.Administration.Domain.Permissions;
using SeldeLia.DevKit.Application.Commands;
using SeldeLia.DevKit.Application.Services;
using SeldeLia.DevKit.Core.Helpers;
using MediatR;
using Microsoft.Extensions.Logging;

namespace SeldeLia.DevKit.Administration.UseCases.Permissions.UpdatePermission;

internal class UpdatePermissionUseCase : BaseCommandHandler, IRequestHandler<UpdatePermissionRequest, CommandResult>
{
    private readonly IPermissionRepository _permissionRepository;

    public UpdatePermissionUseCase(
        IPermissionRepository permissionRepository,
        IRequestDispatcher requestDispatcher,
        ILogger<UpdatePermissionUseCase> logger) : base(requestDispatcher, logger)
    {
        _permissionRepository = permissionRepository;
    }

    public async Task<CommandResult> Handle(UpdatePermissionRequest request, CancellationToken cancellationToken)
    {
        var permission= await _permissionRepository.GetByIdAsync(request.Id);
        // An unknown id throws permission-not-found before anything is changed or saved.
        if (permission is null)
            throw AdministrationExceptions.PermissionNotFound(request.Id);
        
        var oldVersion = permission.Version;
        
        permission.Update(_permissionRepository, request.DisplayName, request.SystemName, request.GroupName);

        // The version captured before Update is passed in, so the save is compared against the
        // permission as it was loaded.
        await _permissionRepository.ConcurrencySafeUpdateAsync(permission, oldVersion);

        await PublishDomainEventsAsync(permission.GetDomainEvents());
        
        return CommandResult.Create("",permission.Id);
    }
}

/*
 * Creates a role through the Role.Create factory, assigns the requested permissions, stores the
 * role, publishes the domain events it collected and returns the new role's id.
 */
using SeldeLia.DevKit.Administration.Domain.Roles;
using SeldeLia.DevKit.Application.Commands;
using SeldeLia.DevKit.Application.Services;
using SeldeLia.DevKit.Core.Helpers;
using MediatR;
using Microsoft.Extensions.Logging;

namespace SeldeLia.DevKit.Administration.UseCases.Roles.CreateRole;

internal class CreateRoleUseCase : BaseCommandHandler, IRequestHandler<CreateRoleRequest, CommandResult>
{
    private readonly IRoleRepository _roleRepository;
    
    public CreateRoleUseCase(
        IRoleRepository roleRepository,
        IRequestDispatcher requestDispatcher,
        ILogger<CreateRoleUseCase> logger) : base(requestDispatcher, logger)
    {
        _roleRepository = roleRepository;
    }

    public async Task<CommandResult> Handle(CreateRoleRequest request, CancellationToken cancellationToken)
    {
         var role = Role.Create(_roleRepository, request.DisplayName, request.SystemName); 
         role.UpdatePermissions(request.Permissions);
         // The role is stored before its events are published, so a failed insert throws and no
         // events go out; unlike the update path there is no version check, because the role is
         // new.
         await _roleRepository.AddAsync(role);
         await PublishDomainEventsAsync(role.GetDomainEvents());
         return CommandResult.Create("",role.Id);
    }
}

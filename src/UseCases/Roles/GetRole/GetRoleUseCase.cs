/*
 * Answers a single-role query by loading the role by id and mapping it to GetRoleDto with
 * AutoMapper.
 */
using SeldeLia.DevKit.Administration.Dtos.Roles;
using SeldeLia.DevKit.Administration.Exceptions;
using SeldeLia.DevKit.Administration.Domain.Roles;
using AutoMapper;
using SeldeLia.DevKit.Application.Queries;
using MediatR;
using Microsoft.Extensions.Logging;

namespace SeldeLia.DevKit.Administration.UseCases.Roles.GetRole;

internal class GetRoleUseCase : BaseQueryHandler, IRequestHandler<GetRoleRequest, GetRoleDto>
{
    private readonly IRoleRepository _roleRepository;

    public GetRoleUseCase(
        IMapper mapper,
        IRoleRepository roleRepository,
        ILogger<GetRoleUseCase> logger) : base(mapper, logger)
    {
        _roleRepository = roleRepository;
    }
    public async Task<GetRoleDto> Handle(GetRoleRequest request, CancellationToken cancellationToken)
    {
        var role = await _roleRepository.GetByIdAsync(request.Id);
        // A missing role throws a role-not-found exception for that id and never returns null, so
        // callers always get either a mapped DTO or that exception.
        if (role is null)
            throw AdministrationExceptions.RoleNotFound(request.Id);
        return _mapper.Map<GetRoleDto>(role);
    }
    
}

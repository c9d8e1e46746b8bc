/*
 * Lists all roles as DTOs and fills in each one's operator count from the user accessor service,
 * matched by the role's system name.
 */
using SeldeLia.DevKit.Administration.Domain.Roles;
using SeldeLia.DevKit.Administration.Dtos.Roles;
using AutoMapper;
using SeldeLia.DevKit.Application.Queries;
using SeldeLia.DevKit.Contracts.Services;
using MediatR;
using Microsoft.Extensions.Logging;

namespace SeldeLia.DevKit.Administration.UseCases.Roles.GetRoles;

internal class GetRolesUseCase : BaseQueryHandler, IRequestHandler<GetRolesRequest, IEnumerable<GetRoleDto>>
{
    private readonly IRoleRepository _roleRepository;
    private readonly IUserAccessorService _userAccessorService;
    
    public GetRolesUseCase(
        IMapper mapper,
        IRoleRepository roleRepository,
        ILogger<GetRolesUseCase> logger,
        IUserAccessorService userAccessorService) : base(mapper, logger)
    {
        _roleRepository = roleRepository;
        _userAccessorService = userAccessorService;
    }

    public async Task<IEnumerable<GetRoleDto>> Handle(GetRolesRequest request, CancellationToken cancellationToken)
    {
        var roles = await _roleRepository.GetListAsync();
        var rolesDto = _mapper.Map<IEnumerable<GetRoleDto>>(roles);
        // Counts are fetched one awaited call at a time, so three roles mean three lookups in
        // sequence; each count is written onto the mapped item, and the enumerable that holds
        // these items is what the method returns.
        foreach (var item in rolesDto)
        {
            item.OperatorsCount = await _userAccessorService.OperatorsCountByRole(item.SystemName);
        }

        return rolesDto;
    }
}

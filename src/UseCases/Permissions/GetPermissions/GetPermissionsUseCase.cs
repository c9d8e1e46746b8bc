/*
 * Returns every permission as DTOs, sorted in memory after loading.
 */
using SeldeLia.DevKit.Administration.Dtos.Permissions;
using SeldeLia.DevKit.Administration.Domain.Permissions;
using AutoMapper;
using SeldeLia.DevKit.Application.Queries;
using MediatR;
using Microsoft.Extensions.Logging;

namespace SeldeLia.DevKit.Administration.UseCases.Permissions.GetPermissions;

internal class GetPermissionsUseCase : BaseQueryHandler, IRequestHandler<GetPermissionsRequest, IEnumerable<GetPermissionDto>>
{
    private readonly IPermissionRepository _permissionRepository;
    
    public GetPermissionsUseCase(
        IMapper mapper,
        IPermissionRepository permissionRepository,
        ILogger<GetPermissionsUseCase> logger) : base(mapper, logger)
    {
        _permissionRepository = permissionRepository;
    }

    public async Task<IEnumerable<GetPermissionDto>> Handle(GetPermissionsRequest request, CancellationToken cancellationToken)
    {
        var permissions = await _permissionRepository.GetListAsync();
        // Sorts by group name, then by display name within each group, using the default string
        // comparer. So (Users, Edit), (Admin, View) and (Admin, Create) come out as Admin/Create,
        // Admin/View, Users/Edit. ToList fixes that order before mapping.
        permissions =  permissions
            .OrderBy(x => x.GroupName)
            .ThenBy(x => x.DisplayName).ToList();
        return _mapper.Map<IEnumerable<GetPermissionDto>>(permissions);
    }
}

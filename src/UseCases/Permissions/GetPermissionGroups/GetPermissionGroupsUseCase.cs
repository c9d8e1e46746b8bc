/*
 * Answers the group-name query by returning the repository's group names as they come, with no
 * mapping, sorting or filtering added in this handler.
 */
using SeldeLia.DevKit.Administration.Domain.Permissions;
using AutoMapper;
using SeldeLia.DevKit.Application.Queries;
using MediatR;
using Microsoft.Extensions.Logging;

namespace SeldeLia.DevKit.Administration.UseCases.Permissions.GetPermissionGroups;

internal class GetPermissionGroupsUseCase : BaseQueryHandler, IRequestHandler<GetPermissionGroupsRequest, IEnumerable<string>>
{
    private readonly IPermissionRepository _permissionRepository;
    
    public GetPermissionGroupsUseCase(
        IMapper mapper,
        IPermissionRepository permissionRepository,
        ILogger<GetPermissionGroupsUseCase> logger) : base(mapper, logger)
    {
        _permissionRepository = permissionRepository;
    }

    public async Task<IEnumerable<string>> Handle(GetPermissionGroupsRequest request, CancellationToken cancellationToken)
    {
        // Any ordering or de-duplication of the names comes from GetGroupsName; this handler does
        // not read the request's options.
        return await _permissionRepository.GetGroupsName();
    }
}

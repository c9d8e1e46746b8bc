/*
 * Answers a single-permission query by loading the permission by id and mapping it to
 * GetPermissionDto.
 */
using SeldeLia.DevKit.Administration.Dtos.Permissions;
using SeldeLia.DevKit.Administration.Exceptions;
using SeldeLia.DevKit.Administration.Domain.Permissions;
using AutoMapper;
using SeldeLia.DevKit.Application.Queries;
using MediatR;
using Microsoft.Extensions.Logging;

namespace SeldeLia.DevKit.Administration.UseCases.Permissions.GetPermission;

internal class GetPermissionUseCase : BaseQueryHandler, IRequestHandler<GetPermissionRequest, GetPermissionDto>
{
    private readonly IPermissionRepository _permissionRepository;

   

    public GetPermissionUseCase(
        IMapper mapper,
        IPermissionRepository permissionRepository,
        ILogger<GetPermissionUseCase> logger) : base(mapper, logger)
    {
        _permissionRepository = permissionRepository;
    }
    public async Task<GetPermissionDto> Handle(GetPermissionRequest request, CancellationToken cancellationToken)
    {
        var permission = await _permissionRepository.GetByIdAsync(request.Id);
        // A missing permission throws a permission-not-found exception naming the requested id, so
        // callers get either a mapped DTO or that exception, and the mapper is never given null.
        if (permission is null)
            throw AdministrationExceptions.PermissionNotFound(request.Id);
        return _mapper.Map<GetPermissionDto>(permission);
    }
}

/*
 * Runs a paged permission search: it fetches one page using the term and group filters, and
 * separately counts all matches under the same filters.
 */
using SeldeLia.DevKit.Administration.Dtos.Permissions;
using SeldeLia.DevKit.Administration.Domain.Permissions;
using AutoMapper;
using SeldeLia.DevKit.Application.Queries;
using SeldeLia.DevKit.Contracts.Dtos;
using MediatR;
using Microsoft.Extensions.Logging;

namespace SeldeLia.DevKit.Administration.UseCases.Permissions.SearchPermissions;

internal class SearchPermissionsUseCase : BaseQueryHandler, IRequestHandler<SearchPermissionsRequest, SearchOutputDto<GetPermissionDto>>
{
    private readonly IPermissionRepository _permissionRepository;
 
    public SearchPermissionsUseCase(
        IMapper mapper,
        IPermissionRepository permissionRepository,
        ILogger<SearchPermissionsUseCase> logger) : base(mapper, logger)
    {
        _permissionRepository = permissionRepository;
      
    }

    public async Task<SearchOutputDto<GetPermissionDto>> Handle(SearchPermissionsRequest request, CancellationToken cancellationToken)
    {
        var permissions = await _permissionRepository.SearchAsync(request.Term, request.GroupName, request.PageNumber, request.RecordsPerPage);
        // The count ignores paging, so with 45 matches and 10 records per page the result holds at
        // most 10 items and TotalRecords 45, which lets a caller work out 5 pages.
        var totalRecords = await _permissionRepository.CountAsync(request.Term, request.GroupName);
        // Only the page items are mapped to DTOs; the count is returned as it comes.
        var permissionDto = _mapper.Map<IEnumerable<GetPermissionDto>>(permissions);
        return new SearchOutputDto<GetPermissionDto>
        {
            TotalRecords = totalRecords, Items = permissionDto
        };
    }
}

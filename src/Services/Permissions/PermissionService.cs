/*
 * Thin application service for permissions. Each method turns its arguments into a use-case
 * request and hands it to the inherited request dispatcher, then returns the dispatcher's Result
 * unchanged. Reads go through SendQuery and writes through SendCommand. No validation or mapping
 * happens here; the request handlers do that work.
 */
using SeldeLia.DevKit.Administration.Dtos.Permissions;
using SeldeLia.DevKit.Administration.UseCases.Permissions.CreatePermission;
using SeldeLia.DevKit.Administration.UseCases.Permissions.GetPermission;
using SeldeLia.DevKit.Administration.UseCases.Permissions.GetPermissionGroups;
using SeldeLia.DevKit.Administration.UseCases.Permissions.GetPermissions;
using SeldeLia.DevKit.Administration.UseCases.Permissions.SearchPermissions;
using SeldeLia.DevKit.Administration.UseCases.Permissions.UpdatePermission;
using SeldeLia.DevKit.Application.Services;
using SeldeLia.DevKit.Contracts.Dtos;
using SeldeLia.DevKit.Core.Helpers;

namespace SeldeLia.DevKit.Administration.Services.Permissions;

internal class PermissionService : ApplicationService, IPermissionService
{
    public PermissionService(IRequestDispatcher requestDispatcher) : base(requestDispatcher)
    {
    }

    public async Task<Result<IEnumerable<GetPermissionDto>>> GetPermissions()
    {
        // Carries no parameters, so the handler decides which permissions are returned.
        return await _requestDispatcher.SendQuery(new GetPermissionsRequest());
    }

    public async Task<Result<GetPermissionDto>> GetPermission(string id)
    {
        // The id is passed as given, and an unknown id is reported by the handler through the
        // Result.
        return await _requestDispatcher.SendQuery(new GetPermissionRequest(id));
    }

    public async Task<Result<IEnumerable<string>>> GetPermissionGroups()
    {
        return await _requestDispatcher.SendQuery(new GetPermissionGroupsRequest());
    }

    /// <summary>
    /// A null input throws a NullReferenceException before any request is sent.
    /// </summary>
    public async Task<Result<SearchOutputDto<GetPermissionDto>>> SearchPermissions(SearchPermissionsInputDto input)
    {
        // The request's arguments are positional, in the order term, group, page size, page
        // number. Changing their order here would mix up the paging values without a compile
        // error, because two of them share a type.
        return await _requestDispatcher.SendQuery(new SearchPermissionsRequest(input.Term, input.GroupName, input.RecordsPerPage, input.PageNumber));
    }

    public async Task<Result<CommandResult>> CreatePermission(CreatePermissionDto input)
    {
        // Duplicate system names are finally rejected by the unique index on the collection.
        return await _requestDispatcher.SendCommand(new CreatePermissionRequest(input.DisplayName, input.SystemName, input.GroupName));
    }

    public async Task<Result<CommandResult>> UpdatePermission(string id, UpdatePermissionDto input)
    {
        // The id comes separately from the DTO, so the DTO's own fields describe only the new
        // values.
        return await _requestDispatcher.SendCommand(new UpdatePermissionRequest(id, input.DisplayName, input.SystemName, input.GroupName));
    }
}

/*
 * Query with no filters that asks for every permission as a sequence of GetPermissionDto, with
 * optional query options.
 */
using SeldeLia.DevKit.Administration.Dtos.Permissions;
using SeldeLia.DevKit.Application.Queries;
using SeldeLia.DevKit.Core.Helpers;

namespace SeldeLia.DevKit.Administration.UseCases.Permissions.GetPermissions;

internal class GetPermissionsRequest : BaseQuery<IEnumerable<GetPermissionDto>>
{
    public GetPermissionsRequest(
        QueryOptions? options = null) : base(options)
    {
    }
}

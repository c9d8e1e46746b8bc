/*
 * Query for the list of permission group names as plain strings, marked with DoNotLogQueryResult.
 */
using SeldeLia.DevKit.Application.Queries;
using SeldeLia.DevKit.Core.Helpers;

namespace SeldeLia.DevKit.Administration.UseCases.Permissions.GetPermissionGroups;

[DoNotLogQueryResult]
internal class GetPermissionGroupsRequest : BaseQuery<IEnumerable<string>>
{
    public GetPermissionGroupsRequest(
        QueryOptions? options = null) : base(options)
    {
    }
}

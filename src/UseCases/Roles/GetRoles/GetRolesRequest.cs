/*
 * Query with no filters that asks for every role as a sequence of GetRoleDto, with optional query
 * options.
 */
using SeldeLia.DevKit.Administration.Dtos.Roles;
using SeldeLia.DevKit.Application.Queries;
using SeldeLia.DevKit.Core.Helpers;

namespace SeldeLia.DevKit.Administration.UseCases.Roles.GetRoles;

internal class GetRolesRequest : BaseQuery<IEnumerable<GetRoleDto>>
{
    public GetRolesRequest(
        QueryOptions? options = null) : base(options)
    {
    }
}

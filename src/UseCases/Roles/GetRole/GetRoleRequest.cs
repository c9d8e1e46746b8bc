/*
 * Query for one role by id, answered with a GetRoleDto; optional query options pass through to the
 * base query.
 */
using SeldeLia.DevKit.Administration.Dtos.Roles;
using SeldeLia.DevKit.Application.Queries;
using SeldeLia.DevKit.Core.Helpers;

namespace SeldeLia.DevKit.Administration.UseCases.Roles.GetRole;

internal class GetRoleRequest : BaseQuery<GetRoleDto>
{
    public GetRoleRequest(
        string id, 
        QueryOptions? options = null) : base(options)
    {
        Id = id;
    }
    
    public string Id { get; set; }
}

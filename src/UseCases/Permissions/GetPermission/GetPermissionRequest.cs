/*
 * Query for one permission by id. Unlike the other queries, it takes no query options and calls
 * the base constructor without any.
 */
using System.ComponentModel.DataAnnotations;
using SeldeLia.DevKit.Administration.Dtos.Permissions;
using SeldeLia.DevKit.Application.Queries;
using SeldeLia.DevKit.Core.Resources;

namespace SeldeLia.DevKit.Administration.UseCases.Permissions.GetPermission;

internal class GetPermissionRequest : BaseQuery<GetPermissionDto>
{
    public GetPermissionRequest(
        string id) : base()
    {
        Id = id;
    }
    
    [Required(
        ErrorMessageResourceName = "Required",
        ErrorMessageResourceType = typeof(CoreResource))]
    public string Id { get;  }
}

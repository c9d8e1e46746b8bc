/*
 * Read model of a permission that adds its three names to the fields of GetEntityDto.
 */
using SeldeLia.DevKit.Contracts.Dtos;

namespace SeldeLia.DevKit.Administration.Dtos.Permissions;

public class GetPermissionDto : GetEntityDto
{
    public string DisplayName { get; set; }

    public string SystemName { get; set; }

    public string GroupName { get; set; }
}

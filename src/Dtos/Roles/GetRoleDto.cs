/*
 * Read model of a role with its names, a count of operators and its permission names.
 */
using SeldeLia.DevKit.Contracts.Dtos;
using System.Collections.Generic;

namespace SeldeLia.DevKit.Administration.Dtos.Roles;

public class GetRoleDto : GetEntityDto
{
    /// <summary>
    /// Permissions starts as an empty list rather than null.
    /// </summary>
    public GetRoleDto()
    {
        Permissions = new List<string>();
    }

    public string DisplayName { get; set; }

    public string SystemName { get; set; }

    public long OperatorsCount { get; set; }

    public IEnumerable<string> Permissions { get; set; }
}

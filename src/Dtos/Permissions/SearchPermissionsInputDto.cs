/*
 * Search input extending SearchInputDto with an optional, nullable group name.
 */
using SeldeLia.DevKit.Contracts.Dtos;

namespace SeldeLia.DevKit.Administration.Dtos.Permissions;

public class SearchPermissionsInputDto : SearchInputDto
{
    public string? GroupName { get; set; }
}

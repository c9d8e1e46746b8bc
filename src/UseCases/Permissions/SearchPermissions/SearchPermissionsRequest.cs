/*
 * Query for one page of permissions filtered by a search term and a group name, answered with the
 * page's items and the total number of matches.
 */
using SeldeLia.DevKit.Administration.Dtos.Permissions;
using SeldeLia.DevKit.Application.Queries;
using SeldeLia.DevKit.Contracts.Dtos;
using SeldeLia.DevKit.Core.Helpers;

namespace SeldeLia.DevKit.Administration.UseCases.Permissions.SearchPermissions;

internal class SearchPermissionsRequest : BaseQuery<SearchOutputDto<GetPermissionDto>>
{
    public SearchPermissionsRequest(
        string term, 
        string groupName,
        int recordsPerPage,
        int pageNumber,
        QueryOptions? options = null) : base(options)
    {
        Term = term;
        GroupName = groupName;
        RecordsPerPage = recordsPerPage;
        PageNumber = pageNumber;
    }

    public string Term { get; }
    public string GroupName { get; }
    /// <summary>
    /// Page size and page number are passed to the repository unchanged; this request does no range
    /// checking.
    /// </summary>
    public int RecordsPerPage { get; }
    public int PageNumber { get; }
}

// Stand-in for the SeldeLia.DevKit framework's Contracts part (no registry serves it): the DTOs, settings and
// service contracts shared between modules, as far as the Administration module and its host call them.
using SeldeLia.DevKit.Contracts.Dtos;
using SeldeLia.DevKit.Contracts.Models;

namespace SeldeLia.DevKit.Contracts.Dtos
{
    public class GetEntityDto
    {
        public string Id { get; set; } = "";
    }

    public class SearchInputDto
    {
        public string? Term { get; set; }
        public int PageNumber { get; set; } = 1;
        public int RecordsPerPage { get; set; } = 10;
    }

    public class SearchOutputDto<T>
    {
        public long TotalRecords { get; set; }
        public IEnumerable<T> Items { get; set; } = [];
    }

    public class GetRoleContractDto : GetEntityDto
    {
        public string DisplayName { get; set; } = "";
        public string SystemName { get; set; } = "";
        public List<string> Permissions { get; set; } = [];
    }
}

namespace SeldeLia.DevKit.Contracts.Models
{
    public class PermissionsSettings
    {
        public string DisplayName { get; set; } = "";
        public string SystemName { get; set; } = "";
        public string GroupName { get; set; } = "";
    }
}

namespace SeldeLia.DevKit.Contracts.Helpers
{
    /// <summary>The framework's own permissions, seeded by the Administration module beside the host's.</summary>
    public static class Permissions
    {
        public static IEnumerable<PermissionsSettings> GetPermissions() =>
        [
            new() { DisplayName = "View roles", SystemName = "Roles_View", GroupName = "Administration" },
            new() { DisplayName = "Manage roles", SystemName = "Roles_Manage", GroupName = "Administration" },
            new() { DisplayName = "Manage permissions", SystemName = "Permissions_Manage", GroupName = "Administration" },
        ];
    }
}

namespace SeldeLia.DevKit.Contracts.Services
{
    public interface IRoleAccessorService
    {
        Task<IEnumerable<GetRoleContractDto>> GetRoles();
        Task<IEnumerable<string>> GetRolePermissions(IEnumerable<string> roles);
        Task<IEnumerable<string>> GetAllRolesName();
    }

    public interface IPermissionAccessorService
    {
        Task<IEnumerable<string>> GetAllPermissionsName();
    }

    public interface IUserAccessorService
    {
        Task<long> OperatorsCountByRole(string roleSystemName);
    }

    /// <summary>Stand-in for the users module, which the host hands in: counts, among the operators the host
    /// gives it (operator name to the system names of its roles), those holding a role.</summary>
    public class UserAccessorService(IReadOnlyDictionary<string, string[]> operatorRoles) : IUserAccessorService
    {
        public Task<long> OperatorsCountByRole(string roleSystemName) =>
            Task.FromResult(operatorRoles.Values.LongCount(roles => roles.Contains(roleSystemName)));
    }
}

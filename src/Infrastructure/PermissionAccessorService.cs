/*
 * Exposes the system names of every stored permission through the contracts-level service
 * interface, so other modules never see the Permission entity.
 */
using SeldeLia.DevKit.Administration.Domain.Permissions;
using SeldeLia.DevKit.Contracts.Services;

namespace SeldeLia.DevKit.Administration.Infrastructure;

internal class PermissionAccessorService : IPermissionAccessorService
{
    private readonly IPermissionRepository _permissionRepository;

    public PermissionAccessorService(IPermissionRepository permissionRepository)
    {
        _permissionRepository = permissionRepository;
    }

    public async Task<IEnumerable<string>> GetAllPermissionsName()
    {
        // Loads every permission, then keeps only their system names. The Select is deferred and
        // runs when the caller enumerates the result.
        var result = await _permissionRepository.GetListAsync();

        return result.Select(e => e.SystemName);
    }
}

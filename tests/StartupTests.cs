/*
 * Tests the administration module's startup. Registering its services against ModuleHost's
 * settings must leave the service collection empty, and running the module's setup twice must
 * leave one role and five permissions.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using SeldeLia.DevKit.Administration.Services.Permissions;
using SeldeLia.DevKit.Administration.Services.Roles;

namespace SeldeLia.DevKit.Administration.Tests;

public class StartupTests
{
    [Fact]
    public void AddAdministrationModule_RegistersNothing_WhenTheLicenceIsRefused()
    {
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(ModuleHost.Settings).Build();
        var services = new ServiceCollection();

        services.AddAdministrationModule(configuration);

        // Assert.Empty fails if there is any descriptor, so a single registration from
        // AddAdministrationModule breaks this test.
        Assert.Empty(services);
    }

    [Fact]
    public async Task UseAdministrationModule_SeedsTheAdminRoleAndPermissionsOnce()
    {
        using var host = new ModuleHost();

        host.Provider.UseAdministrationModule();
        // The second call checks that repeated setup adds no duplicate roles or permissions.
        host.Provider.UseAdministrationModule();

        var roles = (await host.Get<IRoleService>().GetRoles()).Value!;
        Assert.Equal(["Admin"], roles.Select(r => r.SystemName));
        var permissions = (await host.Get<IPermissionService>().GetPermissions()).Value!;
        // Assert.Equal compares the sequences element by element, so the permissions must come
        // back in this order as well as with these names.
        Assert.Equal(
            ["Permissions_Manage", "Roles_Manage", "Roles_View", "Reports_Export", "Reports_View"],
            permissions.Select(p => p.SystemName));
    }
}

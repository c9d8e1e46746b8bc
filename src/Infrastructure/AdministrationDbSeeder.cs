/*
 * Seeds the administration data at startup from an IServiceProvider. It opens one DI scope and
 * resolves the context and the settings from it. The admin role goes in first, then the
 * permissions. Each record is written only when no document with the same SystemName exists yet,
 * so repeated runs leave existing records untouched. New records are built through the domain
 * factory methods and added through the repositories resolved from the same scope.
 */
using SeldeLia.DevKit.Administration.Domain.Permissions;
using SeldeLia.DevKit.Administration.Domain.Roles;
using SeldeLia.DevKit.Contracts.Helpers;
using Microsoft.Extensions.DependencyInjection;
using MongoDB.Driver;

namespace SeldeLia.DevKit.Administration.Infrastructure;

internal static class AdministrationDbSeeder
{
    public static void SeedAdministrationData(this IServiceProvider serviceProvider)
    {
        // Scoped services such as the context and the repositories live only until this scope is
        // disposed at the end of the method.
        using var serviceScope = serviceProvider.CreateScope();
        // GetService returns null for an unregistered type, and the null-forgiving operator lets
        // that fail later with a NullReferenceException instead of here.
        var dbContext = serviceScope.ServiceProvider.GetService<AdministrationDbContext>()!;
        var administrationSettings = serviceScope.ServiceProvider.GetService<AdministrationSettings>()!;

        serviceScope.SeedAdminRole(dbContext, administrationSettings);
        serviceScope.SeedPermissions(dbContext, administrationSettings);
    }

    private static void SeedAdminRole(this IServiceScope serviceScope, AdministrationDbContext dbContext, AdministrationSettings administrationSettings)
    {
        serviceScope.CreateRole(dbContext, administrationSettings.AdminRole);
    }

    private static void SeedPermissions(this IServiceScope serviceScope, AdministrationDbContext dbContext, AdministrationSettings administrationSettings)
    {
        // Built-in permissions come first, followed by those from configuration. The settings
        // default to an empty list, so Concat works when configuration lists none.
        var permissions = Permissions.GetPermissions().Concat(administrationSettings.Permissions);
        foreach (var permission in permissions)
        {
            // Each name costs one query. A name already in the collection is skipped, which keeps
            // the unique SystemName index from rejecting the insert.
            if (!dbContext.Permissions.Find(u => u.SystemName == permission.SystemName).Any())
            {
                // The repository is resolved only when there is something to add.
                var permissionRepository = serviceScope.ServiceProvider.GetService<IPermissionRepository>()!;
                var permissionModel = Permission.Create(permissionRepository, permission.DisplayName, permission.SystemName, permission.GroupName);
                permissionRepository.Add(permissionModel);
            }
        }
    }

    private static void CreateRole(this IServiceScope serviceScope, AdministrationDbContext dbContext, string roleName)
    {
        if (dbContext.Roles.Find(u => u.SystemName == roleName).Any())
            return;

        var roleRepository = serviceScope.ServiceProvider.GetService<IRoleRepository>()!;
        // The single role name serves as both the display name and the system name.
        var role = Role.Create(roleRepository, roleName, roleName);
        roleRepository.Add(role);
    }
}

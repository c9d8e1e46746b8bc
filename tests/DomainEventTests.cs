/*
 * Checks which domain events the permission and role services publish, and in what order, through
 * the recorder that ModuleHost registers for every notification; it also checks that a create
 * refused by its rules publishes nothing.
 */
using SeldeLia.DevKit.Administration.Domain.Permissions;
using SeldeLia.DevKit.Administration.Domain.Roles;
using SeldeLia.DevKit.Administration.Dtos.Permissions;
using SeldeLia.DevKit.Administration.Dtos.Roles;
using SeldeLia.DevKit.Administration.Services.Permissions;
using SeldeLia.DevKit.Administration.Services.Roles;

namespace SeldeLia.DevKit.Administration.Tests;

public class DomainEventTests
{
    [Fact]
    public async Task CreatesAndUpdates_PublishTheirEvents_AfterTheSave()
    {
        using var host = new ModuleHost();
        var roles = host.Get<IRoleService>();
        var permissions = host.Get<IPermissionService>();

        var permissionId = (await permissions.CreatePermission(new CreatePermissionDto { DisplayName = "Edit", SystemName = "Edit", GroupName = "Posts" })).Value!.Id;
        await permissions.UpdatePermission(permissionId, new UpdatePermissionDto { DisplayName = "Write", SystemName = "Write", GroupName = "Posts" });
        // A role created with permissions gives two events, RoleCreated and then
        // RolePermissionsUpdated.
        var roleId = (await roles.CreateRole(new CreateRoleDto { DisplayName = "Editor", SystemName = "Editor", Permissions = ["Write"] })).Value!.Id;
        await roles.UpdateRole(roleId, new UpdateRoleDto { DisplayName = "Writer", SystemName = "Writer", Permissions = ["Write", "Edit"] });
        // This create is refused because the updated role already has the display name Writer, so
        // no seventh event is expected.
        await roles.CreateRole(new CreateRoleDto { DisplayName = "Writer", SystemName = "Other" });

        Assert.Equal(
            ["PermissionCreated", "PermissionUpdated", "RoleCreated", "RolePermissionsUpdated", "RoleUpdated", "RolePermissionsUpdated"],
            host.Events.Select(e => e.GetType().Name));
        Assert.Equal(new PermissionUpdated(permissionId, "Write", "Write", "Posts"), host.Events[1]);
        Assert.Equal(new RoleUpdated(roleId, "Writer", "Writer"), host.Events[4]);
        // The permissions keep the order they were given in, Write before Edit.
        Assert.Equal(["Write", "Edit"], ((RolePermissionsUpdated)host.Events[5]).Permissions);
    }
}

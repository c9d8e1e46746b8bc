/*
 * Exercises the role service, repository and accessor, each test on a fresh ModuleHost and so on
 * an empty database. Roles are seeded through a helper that fails the test with the service's
 * error text. The tests then check what is stored and read back, the refusal messages, operator
 * counts from the host's operator map, updates including the locked admin system name, unknown
 * ids, the repository's version check and the accessor's views.
 */
using SeldeLia.DevKit.Administration.Domain.Roles;
using SeldeLia.DevKit.Administration.Dtos.Roles;
using SeldeLia.DevKit.Administration.Services.Roles;
using SeldeLia.DevKit.Contracts.Services;

namespace SeldeLia.DevKit.Administration.Tests;

public class RoleTests
{
    /// <summary>
    /// The params array is spread into the DTO's list, so the permissions keep the order they were
    /// given in.
    /// </summary>
    private static async Task<string> CreateRole(ModuleHost host, string displayName, string systemName, params string[] permissions)
    {
        var result = await host.Get<IRoleService>().CreateRole(new CreateRoleDto
        {
            DisplayName = displayName, SystemName = systemName, Permissions = [.. permissions]
        });
        Assert.True(result.IsSuccess, result.Error);
        return result.Value!.Id;
    }

    [Fact]
    public async Task CreateRole_StoresTheRoleWithItsPermissions_AndGetRoleReadsItBack()
    {
        using var host = new ModuleHost();
        var editorId = await CreateRole(host, "Editor", "Editor", "Posts_Edit", "Posts_View");
        var viewerId = await CreateRole(host, "Viewer", "Viewer", "Posts_View");

        var editor = (await host.Get<IRoleService>().GetRole(editorId)).Value!;
        var viewer = (await host.Get<IRoleService>().GetRole(viewerId)).Value!;

        Assert.Equal((editorId, "Editor", "Editor"), (editor.Id, editor.DisplayName, editor.SystemName));
        Assert.Equal(["Posts_Edit", "Posts_View"], editor.Permissions);
        Assert.Equal(["Posts_View"], viewer.Permissions);
    }

    /// <summary>
    /// Each row runs against a seeded Editor / Editor: an empty display name, the seed's display
    /// name, the seed's system name, and a hyphen in the system name.
    /// </summary>
    [Theory]
    [InlineData("", "Other", "Role_DisplayName is required.")]
    [InlineData("Editor", "Other", "Role_DisplayName already exists.")]
    [InlineData("Other", "Editor", "Role_SystemName already exists.")]
    [InlineData("Other", "Other-Role", "The system name must contain only letters, digits and underscores.")]
    public async Task CreateRole_FailsOnItsRules(string displayName, string systemName, string error)
    {
        using var host = new ModuleHost();
        await CreateRole(host, "Editor", "Editor");

        var result = await host.Get<IRoleService>().CreateRole(new CreateRoleDto { DisplayName = displayName, SystemName = systemName });

        Assert.False(result.IsSuccess);
        Assert.Equal(error, result.Error);
        // The seed is the only role left, so the refused create stored nothing.
        Assert.Single((await host.Get<IRoleService>().GetRoles()).Value!);
    }

    [Fact]
    public async Task GetRoles_CountsTheOperatorsOfEachRole()
    {
        // The first operator holds Editor and Viewer and the second holds Editor, so the counts
        // are Editor 2, Viewer 1 and Guest 0; the roles come back in creation order.
        using var host = new ModuleHost(new() { ["ann"] = ["Editor", "Viewer"], ["bob"] = ["Editor"] });
        await CreateRole(host, "Editor", "Editor");
        await CreateRole(host, "Viewer", "Viewer");
        await CreateRole(host, "Guest", "Guest");

        var roles = (await host.Get<IRoleService>().GetRoles()).Value!;

        Assert.Equal([("Editor", 2L), ("Viewer", 1L), ("Guest", 0L)], roles.Select(r => (r.SystemName, r.OperatorsCount)));
    }

    [Fact]
    public async Task UpdateRole_ChangesNamesAndPermissions()
    {
        using var host = new ModuleHost();
        var id = await CreateRole(host, "Editor", "Editor", "Posts_View");
        await CreateRole(host, "Viewer", "Viewer");

        // The new permissions replace the old list and keep the order they were given in.
        var result = await host.Get<IRoleService>().UpdateRole(id, new UpdateRoleDto
        {
            DisplayName = "Chief editor", SystemName = "Chief_Editor", Permissions = ["Posts_View", "Posts_Publish"]
        });

        Assert.True(result.IsSuccess, result.Error);
        var role = (await host.Get<IRoleService>().GetRole(id)).Value!;
        Assert.Equal(("Chief editor", "Chief_Editor"), (role.DisplayName, role.SystemName));
        Assert.Equal(["Posts_View", "Posts_Publish"], role.Permissions);
        // The old system name Editor is gone, and the updated role keeps its place before Viewer.
        Assert.Equal(["Chief_Editor", "Viewer"], (await host.Get<IRoleService>().GetRoles()).Value!.Select(r => r.SystemName));
    }

    [Fact]
    public async Task AdminRole_KeepsItsSystemName_ButMayChangeItsDisplayName()
    {
        using var host = new ModuleHost();
        // Admin matches Administration:AdminRole in ModuleHost.Settings, which makes this the
        // admin role.
        var id = await CreateRole(host, "Admin", "Admin");
        var roles = host.Get<IRoleService>();

        var renamed = await roles.UpdateRole(id, new UpdateRoleDto { DisplayName = "Admin", SystemName = "Root" });
        var relabelled = await roles.UpdateRole(id, new UpdateRoleDto { DisplayName = "Administrators", SystemName = "Admin" });

        Assert.Equal("The admin role's system name can not be changed.", renamed.Error);
        Assert.True(relabelled.IsSuccess, relabelled.Error);
        var role = (await roles.GetRole(id)).Value!;
        Assert.Equal(("Administrators", "Admin"), (role.DisplayName, role.SystemName));
    }

    [Fact]
    public async Task UnknownRoleId_FailsWithRecordNotFound()
    {
        using var host = new ModuleHost();
        var roles = host.Get<IRoleService>();

        var get = await roles.GetRole("missing");
        var update = await roles.UpdateRole("missing", new UpdateRoleDto { DisplayName = "X", SystemName = "X" });

        Assert.Equal("Role with id \"missing\" was not found.", get.Error);
        Assert.Equal("Role with id \"missing\" was not found.", update.Error);
    }

    [Fact]
    public async Task ConcurrencySafeUpdate_RefusesAStaleVersion()
    {
        using var host = new ModuleHost();
        var id = await CreateRole(host, "Editor", "Editor");
        var repository = host.Get<IRoleRepository>();
        // Two copies are read at the same stored version.
        var first = (await repository.GetByIdAsync(id))!;
        var second = (await repository.GetByIdAsync(id))!;

        first.UpdatePermissions(["Posts_View"]);
        // Version - 1 stands for the version read before the change. The stored version matches
        // it, so this replace goes through and moves the stored version on.
        await repository.ConcurrencySafeUpdateAsync(first, first.Version - 1);
        second.UpdatePermissions(["Posts_Edit"]);

        // The second copy still names the version both copies were read at, which is no longer
        // stored, so no document matches and the repository throws.
        await Assert.ThrowsAsync<InvalidOperationException>(() => repository.ConcurrencySafeUpdateAsync(second, second.Version - 1));
        // The stored role keeps the first copy's permissions.
        Assert.Equal(["Posts_View"], (await repository.GetByIdAsync(id))!.Permissions);
    }

    [Fact]
    public async Task RoleAccessor_GivesContractsPermissionsOfRolesAndNames()
    {
        using var host = new ModuleHost();
        await CreateRole(host, "Editor", "Editor", "Posts_Edit", "Posts_View");
        await CreateRole(host, "Viewer", "Viewer", "Posts_View");
        await CreateRole(host, "Guest", "Guest", "Home_View");
        var accessor = host.Get<IRoleAccessorService>();

        var contracts = await accessor.GetRoles();
        // Merges the permissions of the Editor and Viewer roles, with Posts_View appearing once
        // although both hold it; Guest's Home_View is left out.
        var permissions = await accessor.GetRolePermissions(["Editor", "Viewer"]);
        // The names are system names, in the same order as the roles.
        var names = await accessor.GetAllRolesName();

        Assert.Equal(["Editor", "Viewer", "Guest"], contracts.Select(r => r.SystemName));
        Assert.Equal(["Posts_Edit", "Posts_View"], permissions.Order());
        Assert.Equal(["Editor", "Viewer", "Guest"], names);
    }
}

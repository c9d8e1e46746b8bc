/*
 * Exercises the permission service and accessor on a fresh ModuleHost per test, so each test
 * starts from an empty database. Records are seeded through a helper that fails the test with the
 * service's own error text and spaces creations apart in time. The tests then check reads, the
 * refusal messages, sort and group order, search filtering and paging, updates and unknown ids.
 */
using SeldeLia.DevKit.Administration.Dtos.Permissions;
using SeldeLia.DevKit.Administration.Services.Permissions;
using SeldeLia.DevKit.Contracts.Services;

namespace SeldeLia.DevKit.Administration.Tests;

public class PermissionTests
{
    /// <summary>
    /// Returns the new record's id for later lookups.
    /// </summary>
    private static async Task<string> CreatePermission(ModuleHost host, string displayName, string systemName, string groupName)
    {
        var result = await host.Get<IPermissionService>().CreatePermission(new CreatePermissionDto
        {
            DisplayName = displayName, SystemName = systemName, GroupName = groupName
        });
        Assert.True(result.IsSuccess, result.Error);
        // Search sorts on the creation time, which is stored to the millisecond.
        await Task.Delay(5);
        return result.Value!.Id;
    }

    [Fact]
    public async Task CreatePermission_StoresIt_AndGetPermissionReadsItBack()
    {
        using var host = new ModuleHost();
        var editId = await CreatePermission(host, "Edit posts", "Posts_Edit", "Posts");
        var viewId = await CreatePermission(host, "View posts", "Posts_View", "Posts");

        var edit = (await host.Get<IPermissionService>().GetPermission(editId)).Value!;
        var view = (await host.Get<IPermissionService>().GetPermission(viewId)).Value!;

        Assert.Equal((editId, "Edit posts", "Posts_Edit", "Posts"), (edit.Id, edit.DisplayName, edit.SystemName, edit.GroupName));
        Assert.Equal((viewId, "View posts", "Posts_View"), (view.Id, view.DisplayName, view.SystemName));
    }

    /// <summary>
    /// Each row runs against a seed of Edit posts / Posts_Edit / Posts: an empty group, the seed's
    /// display name, the seed's system name, and a dot in the system name.
    /// </summary>
    [Theory]
    [InlineData("Other", "Other", "", "Permission_GroupName is required.")]
    [InlineData("Edit posts", "Other", "Posts", "Permission_DisplayName already exists.")]
    [InlineData("Other", "Posts_Edit", "Posts", "Permission_SystemName already exists.")]
    [InlineData("Other", "Posts.Other", "Posts", "The system name must contain only letters, digits and underscores.")]
    public async Task CreatePermission_FailsOnItsRules(string displayName, string systemName, string groupName, string error)
    {
        using var host = new ModuleHost();
        await CreatePermission(host, "Edit posts", "Posts_Edit", "Posts");

        var result = await host.Get<IPermissionService>().CreatePermission(new CreatePermissionDto
        {
            DisplayName = displayName, SystemName = systemName, GroupName = groupName
        });

        Assert.Equal(error, result.Error);
        // Only the seed is stored, so the refused create wrote nothing.
        Assert.Single((await host.Get<IPermissionService>().GetPermissions()).Value!);
    }

    /// <summary>
    /// The caller owns the returned host and disposes of it.
    /// </summary>
    private static async Task<ModuleHost> HostWithThreePermissions()
    {
        var host = new ModuleHost();
        // These are created in neither group nor name order, so the order GetPermissions is
        // expected to give can only come from sorting: group Admin before Users, then Create
        // before View.
        await CreatePermission(host, "Edit", "Users_Edit", "Users");
        await CreatePermission(host, "View", "Admin_View", "Admin");
        await CreatePermission(host, "Create", "Admin_Create", "Admin");
        return host;
    }

    [Fact]
    public async Task GetPermissions_SortsByGroupThenDisplayName()
    {
        using var host = await HostWithThreePermissions();

        var permissions = (await host.Get<IPermissionService>().GetPermissions()).Value!;

        Assert.Equal(["Admin_Create", "Admin_View", "Users_Edit"], permissions.Select(p => p.SystemName));
    }

    [Fact]
    public async Task GetPermissionGroups_GivesEachGroupOnce()
    {
        using var host = await HostWithThreePermissions();

        var groups = (await host.Get<IPermissionService>().GetPermissionGroups()).Value!;

        // The groups are ordered here, so the test holds whatever order they come back in.
        Assert.Equal(["Admin", "Users"], groups.Order());
    }

    [Fact]
    public async Task SearchPermissions_FiltersPagesNewestFirst_AndCountsAllMatches()
    {
        using var host = new ModuleHost();
        // Creates Posts_Edit1 to Posts_Edit5, oldest first, each at least 5 ms after the last.
        for (var i = 1; i <= 5; i++)
            await CreatePermission(host, $"Edit {i}", $"Posts_Edit{i}", "Posts");
        var otherGroup = await CreatePermission(host, "Edit pages (all)", "Pages_Edit", "Pages");
        var search = host.Get<IPermissionService>();

        // The term matches only the five Posts_Edit system names, with case ignored. Newest first,
        // they run 5, 4, 3 on page 1 and 2, 1 on page 2, while TotalRecords still counts all five.
        var page = (await search.SearchPermissions(new SearchPermissionsInputDto { Term = "posts_EDIT", PageNumber = 2, RecordsPerPage = 3 })).Value!;
        // All six records match edit, and the group narrows them to the one in Pages.
        var byGroup = (await search.SearchPermissions(new SearchPermissionsInputDto { Term = "edit", GroupName = "Pages", RecordsPerPage = 10 })).Value!;
        // A term equal to a record's id finds that record.
        var byId = (await search.SearchPermissions(new SearchPermissionsInputDto { Term = otherGroup, RecordsPerPage = 10 })).Value!;
        // The term is text as typed, not a pattern.
        var asTyped = (await search.SearchPermissions(new SearchPermissionsInputDto { Term = "(all", RecordsPerPage = 10 })).Value!;

        Assert.Equal(5L, page.TotalRecords);
        Assert.Equal(["Posts_Edit2", "Posts_Edit1"], page.Items.Select(p => p.SystemName));
        Assert.Equal((1L, "Pages_Edit"), (byGroup.TotalRecords, byGroup.Items.Single().SystemName));
        Assert.Equal(otherGroup, byId.Items.Single().Id);
        Assert.Equal(otherGroup, asTyped.Items.Single().Id);
    }

    [Fact]
    public async Task UpdatePermission_ChangesIt_AndUnknownIdsFail()
    {
        using var host = new ModuleHost();
        var id = await CreatePermission(host, "Edit posts", "Posts_Edit", "Posts");
        await CreatePermission(host, "View posts", "Posts_View", "Posts");
        var permissions = host.Get<IPermissionService>();

        var result = await permissions.UpdatePermission(id, new UpdatePermissionDto { DisplayName = "Write posts", SystemName = "Posts_Write", GroupName = "Blog" });
        // An id that is not stored fails with a message naming it, as GetPermission does below.
        var missing = await permissions.UpdatePermission("missing", new UpdatePermissionDto { DisplayName = "X", SystemName = "X", GroupName = "X" });

        Assert.True(result.IsSuccess, result.Error);
        var permission = (await permissions.GetPermission(id)).Value!;
        Assert.Equal(("Write posts", "Posts_Write", "Blog"), (permission.DisplayName, permission.SystemName, permission.GroupName));
        Assert.Equal("Permission with id \"missing\" was not found.", missing.Error);
        Assert.Equal("Permission with id \"missing\" was not found.", (await permissions.GetPermission("missing")).Error);
    }

    [Fact]
    public async Task PermissionAccessor_GivesAllSystemNames()
    {
        using var host = new ModuleHost();
        await CreatePermission(host, "Edit posts", "Posts_Edit", "Posts");
        await CreatePermission(host, "View posts", "Posts_View", "Posts");

        var names = await host.Get<IPermissionAccessorService>().GetAllPermissionsName();

        // Only the two permissions created here are expected, none of those listed in
        // ModuleHost.Settings.
        Assert.Equal(["Posts_Edit", "Posts_View"], names);
    }
}

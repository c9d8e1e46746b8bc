/*
 * Role aggregate with a display name, a system name and a permission list. Creation and Update
 * assign the names, run CheckPolicies against the repository, then add a domain event and pass
 * that event's name to TrackChange. UpdatePermissions only compares and replaces the list, then
 * adds its own event.
 */
using SeldeLia.DevKit.Administration.Resources;
using SeldeLia.DevKit.Core.Extensions;
using SeldeLia.DevKit.Domain.Entities;
using System.Collections.Generic;
using System.Linq;

namespace SeldeLia.DevKit.Administration.Domain.Roles;

public sealed class Role : AggregateRoot
{
    public string DisplayName { get; private set; }

    public string SystemName { get; private set; }

    public List<string> Permissions { get; private set; }

    private Role(IRoleRepository roleRepository, string displayName, string systemName)
    {
        DisplayName = displayName;
        SystemName = systemName;
        Permissions = new List<string>();

        // Runs after assignment because CheckPolicies reads the properties, not the parameters. A
        // failing rule throws from the constructor, so no Role and no RoleCreated event result.
        CheckPolicies(roleRepository);

        AddDomainEvent(new RoleCreated(base.Id, DisplayName, SystemName));

        TrackChange(nameof(RoleCreated));
    }

    public static Role Create(IRoleRepository roleRepository, string displayName, string systemName)
    {
        return new Role(roleRepository, displayName, systemName);
    }

    public void Update(IRoleRepository roleRepository, string displayName, string systemName, string adminRoleName)
    {
        // return if no actual property change
        if (DisplayName == displayName && SystemName == systemName) return;

        // Only the current admin role's system name is locked. With SystemName "Admin" and
        // adminRoleName "Admin", renaming it to "Root" throws, while changing only DisplayName
        // passes.
        if (SystemName == adminRoleName && systemName != SystemName)
        {
            throw RoleExceptions.CanNotEditAdminRoleSystemName();
        }

        // Assigned before CheckPolicies, so if a check throws, this instance keeps the new values
        // but gets no RoleUpdated event.
        DisplayName = displayName;
        SystemName = systemName;

        CheckPolicies(roleRepository);

        AddDomainEvent(new RoleUpdated(base.Id, DisplayName, SystemName));

        TrackChange(nameof(RoleUpdated));
    }

    public void UpdatePermissions(List<string> permissions)
    {
        // return if no actual property change
        if (Permissions.SequenceEqual(permissions)) return;

        // Keeps the caller's list instance rather than a copy, and runs none of the CheckPolicies
        // rules.
        Permissions = permissions;

        AddDomainEvent(new RolePermissionsUpdated(base.Id, Permissions));

        TrackChange(nameof(RolePermissionsUpdated));
    }

    protected override void CheckInvariants()
    {
    }

    /// <summary>
    /// The first failing rule throws. Blank checks come before the uniqueness queries, and passing
    /// the role's own Id means a stored match on this same role is not a clash.
    /// </summary>
    private void CheckPolicies(IRoleRepository roleRepository)
    {
        if (DisplayName.IsNullOrEmptyOrWhiteSpace())
        {
            throw RoleExceptions.DisplayNameIsRequired();
        }

        if (!roleRepository.DisplayNameIsUnique(base.Id, DisplayName))
        {
            throw RoleExceptions.DisplayNameMustBeUnique();
        }

        if (SystemName.IsNullOrEmptyOrWhiteSpace())
        {
            throw RoleExceptions.SystemNameIsRequired();
        }

        if (!SystemName.IsAlphanumericAndUnderscore())
        {
            throw RoleExceptions.SystemNameMustContainOnlyAlphanumericAndUnderscore();
        }

        if (!roleRepository.SystemNameIsUnique(base.Id, SystemName))
        {
            throw RoleExceptions.SystemNameMustBeUnique();
        }
    }
}

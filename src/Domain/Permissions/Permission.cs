/*
 * Permission aggregate that checks its names against the repository on creation and on change,
 * then records a domain event. The constructor and Update follow the same order: assign the
 * properties, run CheckPolicies, then add PermissionCreated or PermissionUpdated and call
 * TrackChange. A failed check throws a DomainException before any event is added.
 */
using SeldeLia.DevKit.Administration.Resources;
using SeldeLia.DevKit.Core.Exceptions;
using SeldeLia.DevKit.Core.Extensions;
using SeldeLia.DevKit.Domain.Entities;
using SeldeLia.DevKit.Domain.Exceptions;

namespace SeldeLia.DevKit.Administration.Domain.Permissions;

public sealed class Permission : AggregateRoot
{
    private Permission(IPermissionRepository permissionRepository,
        string displayName,
        string systemName,
        string groupName)
    {
        DisplayName = displayName;
        SystemName = systemName;
        GroupName = groupName;
        // CheckPolicies reads the properties, not the arguments, so the properties must be
        // assigned before it runs.
        CheckPolicies(permissionRepository);

        AddDomainEvent(new PermissionCreated(Id, DisplayName, SystemName, GroupName));
        TrackChange(nameof(PermissionCreated));
    }

    public string DisplayName { get; private set; }
    public string SystemName { get; private set; }
    public string GroupName { get; private set; }

    public static Permission Create(IPermissionRepository permissionRepository,
        string displayName,
        string systemName,
        string groupName)
        => new(permissionRepository, displayName, systemName, groupName);
    
    public void Update(IPermissionRepository permissionRepository,
        string displayName,
        string systemName,
        string groupName)
    {
        // When all three values match, return early. This skips the repository checks and avoids
        // an event that would record no change.
        if(DisplayName == displayName &&
           SystemName == systemName &&
           GroupName == groupName)
            return;  
        
        DisplayName = displayName;
        SystemName = systemName;
        GroupName = groupName;
        CheckPolicies(permissionRepository);
        
        AddDomainEvent(new PermissionUpdated(Id, DisplayName, SystemName, GroupName));
        TrackChange(nameof(PermissionUpdated));
    }

    protected override void CheckInvariants()
    {
        
    }

    /// <summary>
    /// Checks run in sequence and the first failure throws. An empty display name is rejected
    /// before its uniqueness query. An empty or non-alphanumeric/underscore system name is rejected
    /// before its own query.
    /// </summary>
    private void CheckPolicies(IPermissionRepository permissionRepository)
    {
        if (DisplayName.IsNullOrEmptyOrWhiteSpace())
            throw PermissionsExceptions.DisplayNameIsRequired();

        // The aggregate's Id is passed with the name, so the repository knows which permission is
        // asking.
        if (!permissionRepository.DisplayNameIsUnique(Id, DisplayName))
            throw PermissionsExceptions.DisplayNameMustBeUnique();
        
        if (SystemName.IsNullOrEmptyOrWhiteSpace())
            throw PermissionsExceptions.SystemNameIsRequired();
        
        if(!SystemName.IsAlphanumericAndUnderscore())
            throw PermissionsExceptions.SystemNameMustContainOnlyAlphanumericAndUnderscore();
        
        if (!permissionRepository.SystemNameIsUnique(Id, SystemName))
            throw PermissionsExceptions.SystemNameMustBeUnique();
        
        if (GroupName.IsNullOrEmptyOrWhiteSpace())
            throw PermissionsExceptions.GroupNameIsRequired();
        
    }

}

/*
 * Factories for the DomainExceptions thrown by Permission.CheckPolicies. Each one pairs a message
 * key with the resource type that holds it. Most also pass a placeholder naming the field, taken
 * from AdministrationResource, so one shared key such as "Required" serves several fields.
 */
using SeldeLia.DevKit.Administration.Resources;
using SeldeLia.DevKit.Core.Exceptions;
using SeldeLia.DevKit.Core.Resources;
using SeldeLia.DevKit.Domain.Exceptions;

namespace SeldeLia.DevKit.Administration.Domain.Permissions;

internal static class PermissionsExceptions
{
    /// <summary>
    /// Uses the same "Required" key as SystemNameIsRequired and GroupNameIsRequired. Only the
    /// placeholder says which field was empty.
    /// </summary>
    public static DomainException DisplayNameIsRequired()
        => new DomainException(
            "Required",
            typeof(CoreResource),
            [MessagePlaceholder.CreateResource(AdministrationResource.Permission_DisplayName, typeof(AdministrationResource))]);
    
    /// <summary>
    /// Takes no placeholder, unlike the other factories, so the message does not name the field.
    /// </summary>
    internal static DomainException SystemNameMustContainOnlyAlphanumericAndUnderscore()
        => new DomainException(
            "SystemNameMustContainOnlyAlphanumericAndUnderscore",
            typeof(CoreResource));
    
    /// <summary>
    /// Shares the "ALready_Exists" key with SystemNameMustBeUnique. The placeholder is what
    /// distinguishes display name from system name.
    /// </summary>
    public static DomainException DisplayNameMustBeUnique()
        => new DomainException(
            "ALready_Exists",
            typeof(CoreResource),
            [MessagePlaceholder.CreateResource(AdministrationResource.Permission_DisplayName, typeof(AdministrationResource))]);
    
    public static DomainException SystemNameIsRequired()
        => new DomainException(
            "Required",
            typeof(CoreResource),
            [MessagePlaceholder.CreateResource(AdministrationResource.Permission_SystemName, typeof(AdministrationResource))]);
    
    public static DomainException SystemNameMustBeUnique()
        => new DomainException(
            "ALready_Exists",
            typeof(CoreResource),
            [MessagePlaceholder.CreateResource(AdministrationResource.Permission_SystemName, typeof(AdministrationResource))]);
    
    public static DomainException GroupNameIsRequired()
        => new DomainException(
            "Required",
            typeof(CoreResource),
            [MessagePlaceholder.CreateResource(AdministrationResource.Permission_GroupName, typeof(AdministrationResource))]);
}

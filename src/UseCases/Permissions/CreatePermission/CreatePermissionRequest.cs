/*
 * Carries the three values needed to create a permission as an immutable command, with attributes
 * that mark each as required and give localized field names for validation messages.
 */
using System.ComponentModel.DataAnnotations;
using SeldeLia.DevKit.Administration.Resources;
using SeldeLia.DevKit.Application.Commands;
using SeldeLia.DevKit.Core.Resources;

namespace SeldeLia.DevKit.Administration.UseCases.Permissions.CreatePermission;

/// <summary>
/// Properties are get-only and set once from the primary constructor, so a request cannot change
/// after it is built.
/// </summary>
internal class CreatePermissionRequest(string displayName, string systemName, string groupName) : BaseCommand
{
    /// <summary>
    /// DataAnnotations' Required rejects null, empty and whitespace-only strings, and the Display
    /// name labels the field in the localized Required message.
    /// </summary>
    [Display(Name = nameof(AdministrationResource.Permission_DisplayName), ResourceType = typeof(AdministrationResource))]
    [Required(ErrorMessageResourceName = nameof(CoreResource.Required), ErrorMessageResourceType = typeof(CoreResource))]
    public string DisplayName { get; } = displayName;
    
    [Display(Name = nameof(AdministrationResource.Permission_SystemName), ResourceType = typeof(AdministrationResource))]
    [Required(ErrorMessageResourceName = nameof(CoreResource.Required), ErrorMessageResourceType = typeof(CoreResource))]
    public string SystemName { get; } = systemName;
    
    [Display(Name = nameof(AdministrationResource.Permission_GroupName), ResourceType = typeof(AdministrationResource))]
    [Required(ErrorMessageResourceName = nameof(CoreResource.Required), ErrorMessageResourceType = typeof(CoreResource))]
    public string GroupName { get; } = groupName;
}

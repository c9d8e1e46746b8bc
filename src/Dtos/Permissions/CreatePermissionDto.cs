/*
 * Input for creating a permission, where all three names are required and labels and error
 * messages come from resource classes.
 */
using SeldeLia.DevKit.Administration.Resources;
using SeldeLia.DevKit.Core.Resources;
using System.ComponentModel.DataAnnotations;

namespace SeldeLia.DevKit.Administration.Dtos.Permissions;

public class CreatePermissionDto
{
    /// <summary>
    /// Required rejects null, empty and whitespace-only strings because AllowEmptyStrings stays
    /// false. The error is CoreResource's Required entry, labelled with the Permission_DisplayName
    /// resource.
    /// </summary>
    [Display(Name = nameof(AdministrationResource.Permission_DisplayName), ResourceType = typeof(AdministrationResource))]
    [Required(ErrorMessageResourceName = nameof(ValidationMessage.Required), ErrorMessageResourceType = typeof(CoreResource))]
    public string DisplayName { get; set; }

    [Display(Name = nameof(AdministrationResource.Permission_SystemName), ResourceType = typeof(AdministrationResource))]
    [Required(ErrorMessageResourceName = nameof(ValidationMessage.Required), ErrorMessageResourceType = typeof(CoreResource))]
    public string SystemName { get; set; }

    [Display(Name = nameof(AdministrationResource.Permission_GroupName), ResourceType = typeof(AdministrationResource))]
    [Required(ErrorMessageResourceName = nameof(ValidationMessage.Required), ErrorMessageResourceType = typeof(CoreResource))]
    public string GroupName { get; set; }
}

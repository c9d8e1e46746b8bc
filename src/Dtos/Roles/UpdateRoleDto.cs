/*
 * Input for updating a role that mirrors the create input, with required names and the full
 * permission list.
 */
using SeldeLia.DevKit.Administration.Resources;
using SeldeLia.DevKit.Core.Resources;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace SeldeLia.DevKit.Administration.Dtos.Roles;

public class UpdateRoleDto
{

    /// <summary>
    /// Permissions defaults to an empty list, so an instance built without setting it does not hold
    /// null.
    /// </summary>
    public UpdateRoleDto()
    {
        Permissions = new List<string>();
    }

    [Display(Name = nameof(AdministrationResource.Role_DisplayName), ResourceType = typeof(AdministrationResource))]
    [Required(ErrorMessageResourceName = nameof(ValidationMessage.Required), ErrorMessageResourceType = typeof(CoreResource))]
    public string DisplayName { get; set; }

    [Display(Name = nameof(AdministrationResource.Role_SystemName), ResourceType = typeof(AdministrationResource))]
    [Required(ErrorMessageResourceName = nameof(ValidationMessage.Required), ErrorMessageResourceType = typeof(CoreResource))]
    public string SystemName { get; set; }

    /// <summary>
    /// Required fails only when the list is null, so an empty list is valid.
    /// </summary>
    [Display(Name = nameof(AdministrationResource.Permissions), ResourceType = typeof(AdministrationResource))]
    [Required(ErrorMessageResourceName = nameof(ValidationMessage.Required), ErrorMessageResourceType = typeof(CoreResource))]
    public List<string> Permissions { get; set; }
}

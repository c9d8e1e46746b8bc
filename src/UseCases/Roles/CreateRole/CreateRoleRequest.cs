/*
 * Carries the input for creating a role: a display name, a system name and the permission names to
 * assign. No id is supplied, because the handler returns the new role's id.
 */
using System.ComponentModel.DataAnnotations;
using SeldeLia.DevKit.Administration.Resources;
using SeldeLia.DevKit.Application.Commands;
using SeldeLia.DevKit.Core.Resources;

namespace SeldeLia.DevKit.Administration.UseCases.Roles.CreateRole;

internal class CreateRoleRequest : BaseCommand
{
    /// <summary>
    /// Values are set only here, because every property is get-only.
    /// </summary>
    public CreateRoleRequest(
        string displayName, 
        string systemName,
        List<string> permissions)
    {
        DisplayName = displayName;
        SystemName = systemName;
        Permissions = permissions;
    }

    [Display(
        Name = "Role_DisplayName",
        ResourceType = typeof(AdministrationResource))]
    [Required(
        ErrorMessageResourceName = "Required",
        ErrorMessageResourceType = typeof(CoreResource))]
    public string DisplayName { get;  }
    
    [Display(
        Name = "Role_SystemName",
        ResourceType = typeof(AdministrationResource))]
    [Required(
        ErrorMessageResourceName = "Required",
        ErrorMessageResourceType = typeof(CoreResource))]
    public string SystemName { get;  }
    
    /// <summary>
    /// Required rejects only a null list, so a role can be requested with an empty permission list.
    /// </summary>
    [Display(
        Name = "Permissions",
        ResourceType = typeof(AdministrationResource))]
    [Required(
        ErrorMessageResourceName = "Required",
        ErrorMessageResourceType = typeof(CoreResource))]
    public List<string> Permissions { get; }
    
}

/*
 * Carries the input for updating an existing role: the role's id, its new display and system
 * names, and the full list of permission names to assign.
 */
using System.ComponentModel.DataAnnotations;
using SeldeLia.DevKit.Administration.Resources;
using SeldeLia.DevKit.Application.Commands;
using SeldeLia.DevKit.Core.Resources;

namespace SeldeLia.DevKit.Administration.UseCases.Roles.UpdateRole;

internal class UpdateRoleRequest : BaseCommand
{
    
    /// <summary>
    /// The properties are get-only, so the constructor is the only place values are set, and the
    /// request cannot change after it is dispatched.
    /// </summary>
    public UpdateRoleRequest(
        string id, 
        string displayName, 
        string systemName, 
        List<string> permissions)
  
    {
        Id = id;
        DisplayName = displayName;
        SystemName = systemName;
        Permissions = permissions;
    }
    
    [Required(
        ErrorMessageResourceName = "Required",
        ErrorMessageResourceType = typeof(CoreResource))]
    public string Id { get; }

    [Display(
        Name = "Role_DisplayName",
        ResourceType = typeof(AdministrationResource))]
    [Required(
        ErrorMessageResourceName = "Required",
        ErrorMessageResourceType = typeof(CoreResource))]
    public string DisplayName { get; }
    
    [Display(
        Name = "Role_SystemName",
        ResourceType = typeof(AdministrationResource))]
    [Required(
        ErrorMessageResourceName = "Required",
        ErrorMessageResourceType = typeof(CoreResource))]
    public string SystemName { get; }
    
    /// <summary>
    /// Required on a list rejects only null, so an empty list passes and reaches the handler.
    /// </summary>
    [Display(
        Name = "Permissions",
        ResourceType = typeof(AdministrationResource))]
    [Required(
        ErrorMessageResourceName = "Required",
        ErrorMessageResourceType = typeof(CoreResource))]
    public List<string> Permissions { get; }
}

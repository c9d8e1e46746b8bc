/*
 * Carries the input for updating a permission: its id plus new display, system and group names,
 * all read-only once constructed.
 */
using System.ComponentModel.DataAnnotations;
using SeldeLia.DevKit.Administration.Resources;
using SeldeLia.DevKit.Application.Commands;
using SeldeLia.DevKit.Core.Resources;

namespace SeldeLia.DevKit.Administration.UseCases.Permissions.UpdatePermission;

internal class UpdatePermissionRequest : BaseCommand
{
    
    /// <summary>
    /// All four values must be supplied together, because the handler passes each of them to the
    /// domain update.
    /// </summary>
    public UpdatePermissionRequest(
        string id, 
        string displayName, 
        string systemName, 
        string groupName)
  
    {
        Id = id;
        DisplayName = displayName;
        SystemName = systemName;
        GroupName = groupName;
    }
    
    /// <summary>
    /// Id has no Display key, so it is the one required field without a resource label.
    /// </summary>
    [Required(
        ErrorMessageResourceName = "Required",
        ErrorMessageResourceType = typeof(CoreResource))]
    public string Id { get; }

    [Display(
        Name = "Permission_DisplayName",
        ResourceType = typeof(AdministrationResource))]
    [Required(
        ErrorMessageResourceName = "Required",
        ErrorMessageResourceType = typeof(CoreResource))]
    public string DisplayName { get; }
    
    [Display(
        Name = "Permission_SystemName",
        ResourceType = typeof(AdministrationResource))]
    [Required(
        ErrorMessageResourceName = "Required",
        ErrorMessageResourceType = typeof(CoreResource))]
    public string SystemName { get; }
    
    /// <summary>
    /// GroupName is the first sort key of the full permission list and one of the search filters,
    /// so it is required like the names.
    /// </summary>
    [Display(
        Name = "Permission_GroupName",
        ResourceType = typeof(AdministrationResource))]
    [Required(
        ErrorMessageResourceName = "Required",
        ErrorMessageResourceType = typeof(CoreResource))]
    public string GroupName { get; }
}

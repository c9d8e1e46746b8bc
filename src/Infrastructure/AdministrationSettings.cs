/*
 * Holds the configuration for the administration module: the admin role's name and any extra
 * permissions to seed.
 */
using SeldeLia.DevKit.Contracts.Models;

namespace SeldeLia.DevKit.Administration.Infrastructure;

public class AdministrationSettings
{
    public AdministrationSettings()
    {
        // Permissions is never null unless it is assigned null, so the seeder can enumerate it
        // safely.
        Permissions = new List<PermissionsSettings>();
    }

    public string AdminRole { get; set; }
    public IEnumerable<PermissionsSettings> Permissions { get; set; }
}

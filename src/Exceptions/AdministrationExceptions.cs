/*
 * Factories for the module's application exceptions, each naming a message key and the resource
 * class that holds it.
 */
using SeldeLia.DevKit.Application.Exceptions;
using SeldeLia.DevKit.Administration.Resources;
using SeldeLia.DevKit.Core.Exceptions;
using SeldeLia.DevKit.Core.Resources;
using System.Collections.Generic;

namespace SeldeLia.DevKit.Administration.Exceptions;

internal static class AdministrationExceptions
{
    public static ApplicationException RoleNotFound(string searchedKey)
    {
        // Uses the shared Record_Not_Found message from CoreResource. The first placeholder is the
        // localized Role name from AdministrationResource, and the second is the searched key as
        // plain text, not looked up.
        return new ApplicationException(
            message: "Record_Not_Found",
            resourceType: typeof(CoreResource),
            messagePlaceholder: new List<MessagePlaceholder>()
            {
                MessagePlaceholder.CreateResource(key: AdministrationResource.Role, typeof(AdministrationResource)),
                MessagePlaceholder.CreatePlainText(text: searchedKey)
            }
        );
    }

    public static ApplicationException PermissionNotFound(string searchedKey)
    {
        // Same message and placeholder order as RoleNotFound, with the Permission resource as the
        // entity name.
        return new ApplicationException(message: "Record_Not_Found",
            resourceType: typeof(CoreResource),
            messagePlaceholder: new List<MessagePlaceholder>()
            {
                MessagePlaceholder.CreateResource(key: AdministrationResource.Permission, typeof(AdministrationResource)),
                MessagePlaceholder.CreatePlainText(text: searchedKey)
            }
        );
    }

    public static ApplicationException CanNotEditAdminRole()
    {
        // Takes no placeholders and looks up its key in AdministrationResource instead of
        // CoreResource.
        return new ApplicationException(message: "Can_Not_Edit_Admin_Role", resourceType: typeof(AdministrationResource));
    }
}

/*
 * Event carrying a role's Id together with its updated set of permission values.
 */
using SeldeLia.DevKit.Domain.Events;
using MediatR;

namespace SeldeLia.DevKit.Administration.Domain.Roles;

public record RolePermissionsUpdated(string RoleId, IEnumerable<string> Permissions) : IDomainEvent;

/*
 * Raised by Permission.Update only when at least one name changed.
 */
using SeldeLia.DevKit.Domain.Events;
using MediatR;

namespace SeldeLia.DevKit.Administration.Domain.Permissions;

public record PermissionUpdated(string PermissionId,
    string DisplayName,
    string SystemName,
    string GroupName): IDomainEvent;

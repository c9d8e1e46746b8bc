/*
 * Event carrying a role's Id together with its display and system names.
 */
using SeldeLia.DevKit.Domain.Events;
using MediatR;

namespace SeldeLia.DevKit.Administration.Domain.Roles;

public record RoleUpdated(string RoleId, string DisplayName, string SystemName) : IDomainEvent;

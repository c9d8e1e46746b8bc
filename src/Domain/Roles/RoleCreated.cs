/*
 * Domain event carrying the Id and both names of a newly created role.
 */
using SeldeLia.DevKit.Domain.Events;

namespace SeldeLia.DevKit.Administration.Domain.Roles;

public record RoleCreated(string RoleId, string DisplayName, string SystemName) : IDomainEvent;

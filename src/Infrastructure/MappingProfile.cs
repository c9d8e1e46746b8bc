/*
 * Defines the AutoMapper maps from the domain entities to their outgoing DTOs. Role maps to two
 * DTO types and Permission to one. Members are matched by AutoMapper's name conventions. No
 * reverse maps exist, so DTOs cannot be mapped back to entities through this profile.
 */
using AutoMapper;
using SeldeLia.DevKit.Administration.Domain.Permissions;
using SeldeLia.DevKit.Administration.Domain.Roles;
using SeldeLia.DevKit.Administration.Dtos.Permissions;
using SeldeLia.DevKit.Administration.Dtos.Roles;
using SeldeLia.DevKit.Contracts.Dtos;

namespace SeldeLia.DevKit.Administration.Infrastructure;

internal class MappingProfile : Profile
{
    public MappingProfile()
    {
        CreateMap<Role, GetRoleDto>();
        CreateMap<Role, GetRoleContractDto>();

        CreateMap<Permission, GetPermissionDto>();
    }
}

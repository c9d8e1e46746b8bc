/*
 * Gives other modules role data through IRoleAccessorService, either reading every role from the
 * repository and mapping it with AutoMapper or delegating the permission lookup.
 */
using AutoMapper;
using SeldeLia.DevKit.Administration.Domain.Roles;
using SeldeLia.DevKit.Contracts.Dtos;
using SeldeLia.DevKit.Contracts.Services;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SeldeLia.DevKit.Administration.Infrastructure;

internal class RoleAccessorService : IRoleAccessorService
{
    private readonly IRoleRepository _roleRepository;
    private readonly IMapper _mapper;

    public RoleAccessorService(IRoleRepository roleRepository, IMapper mapper)
    {
        _roleRepository = roleRepository;
        _mapper = mapper;
    }

    public async Task<IEnumerable<GetRoleContractDto>> GetRoles()
    {
        var roles = await _roleRepository.GetListAsync();

        // Maps every stored role, with no filtering or paging.
        return _mapper.Map<IEnumerable<GetRoleContractDto>>(roles);
    }

    public async Task<IEnumerable<string>> GetRolePermissions(IEnumerable<string> roles)
    {
        return await _roleRepository.GetRolePermissions(roles);
    }

    public async Task<IEnumerable<string>> GetAllRolesName()
    {
        var roles = await _roleRepository.GetListAsync();

        // Returns system names, not display names, through a lazy projection that runs when
        // enumerated.
        return roles.Select(x => x.SystemName);
    }
}

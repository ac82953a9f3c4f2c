/*
 * Contract for reading every payee role row, implemented by tsbPayeeRoleService.
 */
using System.Collections.Generic;
using tsbPayeeRoleT.Domain.DTOs;

namespace tsbPayeeRoleT.Interface.Service
{
    public interface ItsbPayeeRoleService
    {
        IEnumerable<tsbPayeeRoleDTO> SelectAllData();
    }
}

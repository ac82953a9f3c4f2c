/*
 * Reads every payee role ordered by number; DBHelper.Query maps each row onto a tsbPayeeRoleDTO by
 * column name.
 */
using System.Collections.Generic;
using tsbPayeeRoleT.Domain.DTOs;
using tsbPayeeRoleT.Interface.Service;

namespace tsbPayeeRoleT.Service
{
    public class tsbPayeeRoleService : ItsbPayeeRoleService
    {
        public IEnumerable<tsbPayeeRoleDTO> SelectAllData()
        {
            return DB.DBHelper.Query<tsbPayeeRoleDTO>("SELECT tsbPayeeRoleNo, tsbPayeeRoleName FROM tsbPayeeRole ORDER BY tsbPayeeRoleNo");
        }
    }
}

/*
 * Reads the plan codes of every version, ordered by version then code; the query limited to one
 * year is codPlanCodeDAO.getList.
 */
using System.Collections.Generic;
using codPlanCodeT.Domain.DTOs;
using codPlanCodeT.Interface.Service;

namespace codPlanCodeT.Service
{
    public class codPlanCodeService : IcodPlanCodeService
    {
        public IEnumerable<codPlanCodeDTO> SelectAllData()
        {
            return DB.DBHelper.Query<codPlanCodeDTO>("SELECT codCodeVer, plnPlanCode, plnPlanName, plnLevel FROM codPlanCode ORDER BY codCodeVer, plnPlanCode");
        }
    }
}

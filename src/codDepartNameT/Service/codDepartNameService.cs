/*
 * Reads all rows of codDepartName ordered by code; DBHelper.Query fills each codDepartNameDTO from
 * the selected columns.
 */
using System.Collections.Generic;
using codDepartNameT.Domain.DTOs;
using codDepartNameT.Interface.Service;

namespace codDepartNameT.Service
{
    public class codDepartNameService : IcodDepartNameService
    {
        public IEnumerable<codDepartNameDTO> SelectAllData()
        {
            return DB.DBHelper.Query<codDepartNameDTO>("SELECT dptCode, dptName FROM codDepartName ORDER BY dptCode");
        }
    }
}

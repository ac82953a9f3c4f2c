using System;
using System.Collections.Generic;
using codPlanCodeT.Domain.DTOs;
using DB;

namespace ShareTable.DAO
{
    /// <summary>
    /// The plan codes (codPlanCode). Each query opens and closes its own pooled connection, so
    /// Dispose has nothing to release.
    /// </summary>
    public class codPlanCodeDAO : IDisposable
    {
        public List<codPlanCodeDTO> getList(short year)
        {
            return DBHelper.Query<codPlanCodeDTO>(
                "SELECT codCodeVer, plnPlanCode, plnPlanName, plnLevel FROM codPlanCode WHERE codCodeVer = @year ORDER BY plnPlanCode",
                "@year", year);
        }

        public void Dispose()
        {
        }
    }
}

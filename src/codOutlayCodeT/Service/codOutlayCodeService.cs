/*
 * Reads the outlay codes of every version at once, ordered by version then code, so a caller picks
 * a year by filtering codCodeVer itself.
 */
using System.Collections.Generic;
using codOutlayCodeT.Domain.DTOs;
using codOutlayCodeT.Interface.Service;

namespace codOutlayCodeT.Service
{
    public class codOutlayCodeService : IcodOutlayCodeService
    {
        public IEnumerable<codOutlayCodeDTO> SelectAllData()
        {
            return DB.DBHelper.Query<codOutlayCodeDTO>("SELECT codCodeVer, oulOutlayCode, oulOutlayName FROM codOutlayCode ORDER BY codCodeVer, oulOutlayCode");
        }
    }
}

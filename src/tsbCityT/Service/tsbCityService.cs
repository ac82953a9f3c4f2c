/*
 * Reads every city name ordered by tsbCityNo, a column that is sorted on but not returned.
 */
using System.Collections.Generic;
using tsbCityT.Domain.DTOs;
using tsbCityT.Interface.Service;

namespace tsbCityT.Service
{
    public class tsbCityService : ItsbCityService
    {
        public IEnumerable<tsbCityDTO> SelectAllData()
        {
            return DB.DBHelper.Query<tsbCityDTO>("SELECT tsbCityName FROM tsbCity ORDER BY tsbCityNo");
        }
    }
}

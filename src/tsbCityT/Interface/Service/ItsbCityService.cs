/*
 * Contract for reading every city row, implemented by tsbCityService.
 */
using System.Collections.Generic;
using tsbCityT.Domain.DTOs;

namespace tsbCityT.Interface.Service
{
    public interface ItsbCityService
    {
        IEnumerable<tsbCityDTO> SelectAllData();
    }
}

/*
 * Contract for reading every plan code row, implemented by codPlanCodeService.
 */
using System.Collections.Generic;
using codPlanCodeT.Domain.DTOs;

namespace codPlanCodeT.Interface.Service
{
    public interface IcodPlanCodeService
    {
        IEnumerable<codPlanCodeDTO> SelectAllData();
    }
}

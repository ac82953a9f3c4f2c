/*
 * Contract for reading every outlay code row, implemented by codOutlayCodeService.
 */
using System.Collections.Generic;
using codOutlayCodeT.Domain.DTOs;

namespace codOutlayCodeT.Interface.Service
{
    public interface IcodOutlayCodeService
    {
        IEnumerable<codOutlayCodeDTO> SelectAllData();
    }
}

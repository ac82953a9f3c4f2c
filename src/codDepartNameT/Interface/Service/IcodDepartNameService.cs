/*
 * Contract for reading every department row, implemented by codDepartNameService.
 */
using System.Collections.Generic;
using codDepartNameT.Domain.DTOs;

namespace codDepartNameT.Interface.Service
{
    public interface IcodDepartNameService
    {
        IEnumerable<codDepartNameDTO> SelectAllData();
    }
}

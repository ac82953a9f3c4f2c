/*
 * One outlay code of a code version, filled from same-named query columns.
 */
namespace codOutlayCodeT.Domain.DTOs
{
    public class codOutlayCodeDTO
    {
        public short codCodeVer { get; set; }
        public string oulOutlayCode { get; set; }
        public string oulOutlayName { get; set; }
    }
}

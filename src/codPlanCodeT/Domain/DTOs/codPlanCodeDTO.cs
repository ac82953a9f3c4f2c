/*
 * One plan code of a version, with its name and level, filled from same-named columns.
 */
namespace codPlanCodeT.Domain.DTOs
{
    public class codPlanCodeDTO
    {
        public short codCodeVer { get; set; }
        public string plnPlanCode { get; set; }
        public string plnPlanName { get; set; }
        public int plnLevel { get; set; }
    }
}

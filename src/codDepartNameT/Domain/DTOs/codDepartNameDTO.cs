/*
 * One department row, code and name, filled from same-named query columns.
 */
namespace codDepartNameT.Domain.DTOs
{
    public class codDepartNameDTO
    {
        public string dptCode { get; set; }
        public string dptName { get; set; }
    }
}

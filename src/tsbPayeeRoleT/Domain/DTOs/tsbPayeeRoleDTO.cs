/*
 * One payee role, number and name, filled from same-named query columns.
 */
namespace tsbPayeeRoleT.Domain.DTOs
{
    public class tsbPayeeRoleDTO
    {
        public string tsbPayeeRoleNo { get; set; }
        public string tsbPayeeRoleName { get; set; }
    }
}

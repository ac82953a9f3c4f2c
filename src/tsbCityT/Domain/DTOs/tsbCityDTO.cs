/*
 * One city, holding only its name as read from tsbCity.
 */
namespace tsbCityT.Domain.DTOs
{
    public class tsbCityDTO
    {
        public string tsbCityName { get; set; }
    }
}

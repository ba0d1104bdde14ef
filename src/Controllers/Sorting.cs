/*
 * Sort option naming a field by id and name; it sorts ascending unless changed.
 */
namespace Cysaria.Tasman.Api.Controllers
{
    public class Sorting
    {
        public int Id { get; set; }

        public string? Name { get; set; }

        public bool Ascending { get; set; } = true;
    }
}

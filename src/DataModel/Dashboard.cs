/*
 * A dashboard with an id and a name, holding tile instances plus localization, owner and
 * visibility strings. Tiles starts empty.
 */
using System.Collections.Generic;

namespace Cysaria.Tasman.Api.DataModel
{
public class Dashboard : IIdentifiable
{
    #region IIdentifiable Members

    public int Id { get; set; }

    #endregion

    public string Name { get; set; }

    public List<TileInstance> Tiles { get; set; } = new();
    public string Localization { get; set; }
    public string Owner { get; set; }
    public string Visibility { get; set; }
}
}

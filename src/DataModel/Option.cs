/*
 * Pairs a numeric index with a name for one selectable option.
 */
namespace Cysaria.Tasman.Api.DataModel;

public class Option
{
    public int Index { get; set; }

    public string Name { get; set; }
}

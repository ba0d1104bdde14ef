/*
 * A composite key of data items, compared by value so it can serve as a map key.
 */
namespace Cysaria.Tasman.Api.DataModel;

public class JoinedPrimaryKey
{
  public List<DataItem> Items
  {
    get;
    set;
  } = new();

  public override int GetHashCode()
  {
    // Folds each Id and Value into the seed in order, so an empty key hashes to 17 and reordered
    // items usually hash differently.
    var hash = 17;
    
    foreach (var item in this.Items)
    {
      hash = hash * 23 + item.Id.GetHashCode();
      hash = hash * 23 + item.Value.GetHashCode();
    }

    return hash;
  }

  public override bool Equals(object? obj)
  {
    if (obj is JoinedPrimaryKey other)
    {
      // Order matters: items are matched pairwise by position, Ids with == and Values with Equals.
      return this.Items.Count == other.Items.Count &&
             this.Items.Zip(other.Items).All(pair => pair.First.Id == pair.Second.Id && Equals(pair.First.Value, pair.Second.Value));
    }
    
    return base.Equals(obj);
  }
}

namespace Cysaria.Tasman.Api.Attributes;

/// <summary>
/// 
/// </summary>
public class ModelAttribute : System.Attribute
{
    /// <summary>
    /// 
    /// </summary>
    public int Id { get; }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="id"></param>
    public ModelAttribute(int id)
    {
        // Stores the id as given; nothing here checks that ids are unique.
        Id = id;
    }
}

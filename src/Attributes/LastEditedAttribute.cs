namespace Cysaria.Tasman.Api.Attributes;

/// <summary>
/// 
/// </summary>
public class LastEditedAttribute : System.Attribute
{
    /// <summary>
    /// 
    /// </summary>
    public string LastEdited { get; }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="lastEdited"></param>
    public LastEditedAttribute(string lastEdited)
    {
        // Kept as raw text; no date format is checked.
        LastEdited = lastEdited;
    }
}

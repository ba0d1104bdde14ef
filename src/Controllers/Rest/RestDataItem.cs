namespace Cysaria.Tasman.Api.Controllers.Rest;

/// <summary>
/// 
/// </summary>
public class RestDataItem
{
    /// <summary>
    /// 
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// 
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// 
    /// </summary>
    public object Value { get; set; }
}

namespace Cysaria.Tasman.Api.Attributes;

/// <summary>
/// 
/// </summary>
public class ControllerAttribute : System.Attribute
{
    /// <summary>
    /// 
    /// </summary>
    public int Id { get; }

    /// <summary>
    /// 
    /// </summary>
    public ControllerType Type { get; }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="id"></param>
    public ControllerAttribute(int id, ControllerType type = ControllerType.OneTimeExecutable)
    {
        // When no type is given the controller is marked OneTimeExecutable.
        Id = id;
        Type = type;
    }
}

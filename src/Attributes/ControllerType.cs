namespace Cysaria.Tasman.Api.Attributes;

/// <summary>
/// 
/// </summary>
public enum ControllerType
{
    /// <summary>
    /// 
    /// </summary>
    OneTimeExecutable,

    /// <summary>
    /// 
    /// </summary>
    SingleInstance
}

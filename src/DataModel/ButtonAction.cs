namespace Cysaria.Tasman.Api.DataModel;

/// <summary>
/// 
/// </summary>
public enum ButtonAction
{
    /// <summary>
    /// 
    /// </summary>
    OpenView,

    /// <summary>
    /// 
    /// </summary>
    OpenAssistant,

    /// <summary>
    /// 
    /// </summary>
    Execute,

    /// <summary>
    /// 
    /// </summary>
    Report,

    /// <summary>
    /// 
    /// </summary>
    UploadFile,

    /// <summary>
    /// 
    /// </summary>
    OpenHyperlink
}

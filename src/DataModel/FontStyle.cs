namespace Cysaria.Tasman.Api.DataModel;

/// <summary>
/// Font styleing
/// </summary>
public enum FontStyle
{
    /// <summary>
    /// Default style
    /// </summary>
    Normal,

    /// <summary>
    /// Style text <b>bold</b>
    /// </summary>
    Bold,

    /// <summary>
    /// Style text <i>italic</i>
    /// </summary>
    Italic,

    /// <summary>
    /// Style text <u>underlined</u>
    /// </summary>
    Underline
}
